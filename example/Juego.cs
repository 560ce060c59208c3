// El anfitrión: arranca el juego en la escena 0, convierte cada línea escrita en fotogramas de
// entrada y muestra lo que enseñaría la pantalla.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Juego
{
    static readonly string[] Botones = { "Jump", "Fire 1", "Fire 2", "Fire 3", "Submit", "Cancel", "Menu Up", "Menu Down", "Menu Left", "Menu Right" };

    public static int Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        int altura = 1080;
        string mando = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--altura") altura = int.Parse(args[i + 1]);
            else if (args[i] == "--mando") mando = args[i + 1];
        }
        Iniciar(altura, mando);
        Console.WriteLine(Pantalla());
        for (string linea; (linea = Console.ReadLine()) != null;)
        {
            linea = linea.Trim();
            if (linea == "" || linea.StartsWith("#")) continue;
            try { Ejecutar(linea); }
            catch (FormatException e) { Console.WriteLine(e.Message); continue; }
            Console.WriteLine(Pantalla());
            if (Application.quitRequested) break;
        }
        return 0;
    }

    /// <summary>Arranca el programa: altura de pantalla y nombre del mando son ajustes del anfitrión.</summary>
    public static void Iniciar(int altura = 1080, string mando = null)
    {
        PlayerLoop.Reset();
        // Un programa nuevo empieza con los campos estáticos de los scripts a cero.
        foreach (var f in typeof(Axis).GetNestedTypes().SelectMany(t => t.GetFields())) f.SetValue(null, 0f);
        Screen.height = altura;
        Screen.width = altura * 16 / 9;
        Input.SetJoystickNames(mando == null ? new string[0] : new[] { mando });
        Escenas.Registrar();
        SceneManager.LoadScene(0);
    }

    /// <summary>Una línea: fotogramas, luego botones, teclas (KeyCode) y ejes (Nombre=valor) pulsados, p. ej. "30, Horizontal=1, Jump".</summary>
    public static void Ejecutar(string linea)
    {
        var partes = linea.Split(',').Select(p => p.Trim()).Where(p => p != "").ToArray();
        if (!int.TryParse(partes[0], out int fotogramas)) throw new FormatException("La línea empieza por los fotogramas: " + linea);
        var botones = new List<string>();
        var teclas = new List<KeyCode>();
        var ejes = new Dictionary<string, float>();
        foreach (var p in partes.Skip(1))
        {
            if (p.Contains('='))
                ejes[p.Split('=')[0].Trim()] = float.Parse(p.Split('=')[1], CultureInfo.InvariantCulture);
            else if (Botones.Contains(p)) botones.Add(p);
            else if (!char.IsDigit(p[0]) && Enum.TryParse(p, out KeyCode tecla)) teclas.Add(tecla);
            else throw new FormatException("Entrada desconocida: " + p);
        }
        Input.Hold(botones, teclas, ejes);
        for (int i = 0; i < fotogramas && !Application.quitRequested; i++) PlayerLoop.RunFrame();
    }

    static string F(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);
    static string Anim(GameObject go) => go.GetComponent<Animator>().GetCurrentStateName();
    static string Texto(GameObject go) => go.GetComponent<TextMeshProUGUI>().text;
    static object Leer(object o, string campo) => Escenas.Leer(o, campo);

    /// <summary>Lo que mostraría la pantalla, en unas pocas líneas.</summary>
    public static string Pantalla()
    {
        if (Application.quitRequested) return "Application.Quit: el programa termina.";
        var escena = SceneManager.GetActiveScene();
        var s = new StringBuilder($"[{Time.frameCount}] Escena \"{escena.name}\" ({escena.buildIndex})\n");
        if (escena.buildIndex == 0) Menu(s); else Demo(s);
        return s.ToString().TrimEnd();
    }

    static void Menu(StringBuilder s)
    {
        var gm = GameMaster.instancia;
        var opciones = (GameObject[])Leer(gm, "opcionesMenuPrincipal");
        var cursor = (GameObject)Leer(gm, "cursor");
        var musica = (AudioSource)Leer(gm, "musica");
        s.Append("Menú: " + string.Join("  ", opciones.Select(o =>
            o.GetComponent<TextMeshProUGUI>().font?.name == "Fuente seleccionada" ? "[" + Texto(o) + "]" : Texto(o))));
        s.AppendLine($"  cursor y={F(cursor.transform.position.y)}  panel={Anim((GameObject)Leer(gm, "panel"))}  música={musica.clip.name}");
        var barco = GameObject.Find("Barquito");
        s.AppendLine($"Barquito x={F(barco.transform.position.x)}");
    }

    static void Demo(StringBuilder s)
    {
        var gm = GameMaster.instancia;
        var jugador = GameObject.Find("Licarion");
        var camara = GameObject.Find("Main Camera");
        float vista = camara.GetComponent<Camera>().orthographicSize * 16 / 9f;
        bool EnPantalla(GameObject go) => Math.Abs(go.transform.position.x - camara.transform.position.x) <= vista;

        s.AppendLine($"Zona: \"{Texto((GameObject)Leer(GameObject.Find("Transicion").GetComponent<Transicion>(), "lugar"))}\"  " +
                     $"transición={Anim(GameObject.Find("Transicion"))}  música={((AudioSource)Leer(gm, "musica")).clip.name}  contador={gm.contador}");
        if (jugador != null)
        {
            var p = jugador.GetComponent<Player>();
            var e = jugador.GetComponent<Estadisticas>();
            var dioses = jugador.GetComponent<GodsFavors>();
            var caja = jugador.GetComponent<BoxCollider2D>();
            s.AppendLine($"Licarion x={F(jugador.transform.position.x)} y={F(jugador.transform.position.y)} mira={(jugador.transform.localScale.x > 0 ? "der" : "izq")} " +
                         $"estado={p.nuevoEstado} anim={Anim(jugador)} salud={e.saludActual}/{e.saludMax} magia={e.magiaActual}/{e.magiaMax} " +
                         $"aguante={F(e.aguanteActual)} carcaj={jugador.GetComponent<Ataques>().carcajActual} caja={caja.size} " +
                         $"favor Demeter={dioses.favorDemeter} Atenea={dioses.favorAtenea}{(e.inmune ? " inmune" : "")}{(p.enCinematica ? " en cinemática" : "")}" +
                         $"{Globo(p)}");
        }

        var hud = GameObject.Find("CanvasController");
        var canvas = hud.GetComponent<CanvasController>();
        string Orbe(string nombre) => Anim(GameObject.Find(nombre));
        var logo = GameObject.Find("LogoEscudo").GetComponent<Animator>();
        s.AppendLine($"HUD flechas={Texto((GameObject)Leer(canvas, "flechas"))} aguante={F(((Image)Leer(canvas, "indicadorAguante")).fillAmount)} " +
                     $"efecto={Anim(((Image)Leer(canvas, "effecto")).gameObject)} panel={Anim((GameObject)Leer(canvas, "panel"))} " +
                     $"\"{Texto((GameObject)Leer(canvas, "mensaje"))}\" icono={((GameObject)Leer(canvas, "iconoDeAccion")).GetComponent<SpriteRenderer>().sprite?.name} " +
                     $"orbes Vida={Orbe("Orbe Vida")} Magia={Orbe("Orbe Magia")} Ids={GameObject.Find("OrbeVida").GetComponent<Animator>().GetParameter("Ids")} " +
                     $"value={GameObject.Find("OrbeAguante").GetComponent<Animator>().GetParameter("value")} Born={logo.GetParameter("Born")} " +
                     $"ShieldIsReady={logo.GetParameter("ShieldIsReady")} tecla={GameObject.Find("BotonDeTutorial").GetComponent<SpriteRenderer>().sprite?.name}");

        var vcam = GameObject.Find("CM vcam1");
        var cvc = vcam.GetComponent<CinemachineVirtualCamera>();
        s.AppendLine($"Cámara lente={F(cvc.m_Lens.OrthographicSize)} anim={Anim(vcam)} temblor={F(cvc.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain)} " +
                     $"tamaño={F(camara.GetComponent<Camera>().orthographicSize)} fondo={GameObject.Find("Fondo").GetComponent<RawImage>().uvRect}");

        foreach (var c in Escenas.Todos<Characters>().Where(c => !(c is Player) && EnPantalla(c.gameObject)))
            s.AppendLine($"{c.name} x={F(c.transform.position.x)} y={F(c.transform.position.y)} estado={c.estado} vidaActual={Leer(c, "vidaActual")} " +
                         $"tag={c.tag} anim={Anim(c.gameObject)}{(c.barraDeSalud != null && c.barraDeSalud.activeSelf ? " barra=" + F(((GameObject)Leer(c, "nivelDeBarra")).transform.localScale.x) : "")}{Globo(c)}");

        var otros = new List<string>();
        foreach (var t in Escenas.Todos<Templos>().Where(t => EnPantalla(t.gameObject)))
            otros.Add($"{t.name}{(((GameObject)Leer(t, "boton")).activeSelf ? " [E]" : "")}{(t.vacio ? " vacío" : "")}");
        foreach (var t in Escenas.Todos<Tutorial>().Where(t => EnPantalla(t.gameObject)))
            otros.Add($"Cartel{(t.boton.activeSelf ? " [E]" : "")}");
        foreach (var c in Escenas.Todos<Cinematicas>().Where(c => EnPantalla(c.gameObject) && ((GameObject)Leer(c, "icono")).activeSelf))
            otros.Add(c.name + " [E]");
        foreach (var tag in new[] { "Municion", "Plus Magia", "Plus Salud", "Buff" })
            otros.AddRange(GameObject.FindGameObjectsWithTag(tag).Where(EnPantalla).Select(o => $"{o.name} x={F(o.transform.position.x)}"));
        foreach (var e in Escenas.Todos<Enemigo>().Where(e => EnPantalla(e.gameObject)))
            otros.Add($"Enemigo salud={e.currentHealth}{(e.barraDeSalud.activeSelf ? $" barra={F(e.barra.transform.localScale.x)} reflejo={F(e.reflejo.transform.localScale.x)}" : "")}");
        foreach (var o in Escenas.Todos<Sirena>()) otros.Add($"Sirena ({F(o.transform.position.x)}, {F(o.transform.position.y)})");
        foreach (var f in Escenas.Todos<Flecha>()) otros.Add($"{f.name} x={F(f.transform.position.x)} v={F(f.GetComponent<Rigidbody2D>().velocity.x)}");
        foreach (var l in Escenas.Todos<LanzaAtenea>()) otros.Add($"Lanza x={F(l.transform.position.x)} v={F(l.GetComponent<Rigidbody2D>().velocity.x)}");
        int efectos = Escenas.Todos<GenericPS>().Count(), sonidos = Escenas.Todos<DestroySound>().Count();
        if (efectos > 0) otros.Add($"efectos={efectos}");
        if (sonidos > 0) otros.Add($"sonidos={sonidos}");
        s.AppendLine(string.Join(" | ", otros));
    }

    static string Globo(Characters c)
    {
        var globo = (GameObject)Leer(c, "globoDeDialogo");
        return globo.activeSelf ? $" globo=\"{Texto((GameObject)Leer(c, "locutor"))}: {Texto((GameObject)Leer(c, "dialogo"))}\"" : "";
    }
}
