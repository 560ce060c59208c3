/*
 * Plays the tutorial sign and the cutscenes of Demo A through the Partida helpers, and checks the
 * dialogue bubbles, the speaker names, the HUD panel and whether characters are held in a
 * cutscene. Decir reads the expected text from GameMaster's dialogue list by index, so its calls
 * must follow the order in which the cutscene plays its lines.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Partida;

public class CinematicasTests
{
    /// <summary>
    /// Reads the text of the TextMeshProUGUI on the GameObject held in the named field of the
    /// character.
    /// </summary>
    static string Texto(Characters c, string campo) => Campo<GameObject>(c, campo).GetComponent<TextMeshProUGUI>().text;

    // Una línea: se escribe letra a letra, Jump la completa y el siguiente Jump sigue.
    static void Decir(Characters quien, int indice)
    {
        var gm = GameMaster.instancia;
        string texto = gm.dialogos.lista[indice].textoDelDialogo;
        Hasta(() => Campo<GameObject>(quien, "globoDeDialogo").activeSelf && Texto(quien, "dialogo").Length > 0);
        Jugar("3");
        Assert.True(Texto(quien, "dialogo").Length < texto.Length && texto.StartsWith(Texto(quien, "dialogo")), "se escribe letra a letra");
        Jugar("1, Jump");
        Assert.Equal(texto, Texto(quien, "dialogo"));
        // The speaker name comes from GameMaster's name list, at the index given by the
        // character's nombre enum value.
        Assert.Equal(gm.nombres.lista[(int)Campo<Characters.Personajes>(quien, "nombre")].nombre, Texto(quien, "locutor"));
        Jugar("15", "1, Jump");
    }

    [Fact]
    public void ElCartelAbreElPanelDelTutorialYSeCierraAlSalir()
    {
        foreach (var (mando, icono) in new[] { (null, "Tecla 0"), ("Mando", "Boton de mando 0") })
        {
            EnDemoA(mando: mando);
            var cartel = Componente<Tutorial>("Cartel");
            Assert.False(cartel.boton.activeSelf);
            Hasta(() => cartel.boton.activeSelf, "Horizontal=1");
            Jugar("1, E");
            Assert.Equal("ShowPanelInfo", Estado("Panel"));
            Assert.Equal(GameMaster.instancia.tutoriales.lista[0].textoDelTutorial, DelHud<TextMeshProUGUI>("mensaje").text);
            Assert.Equal(icono, DelHud<SpriteRenderer>("iconoDeAccion").sprite.name);
            Assert.False(cartel.boton.activeSelf);
            Hasta(() => Estado("Panel") == "ClosePanelInfo", "Horizontal=1", 60);
        }
    }

    [Fact]
    public void LaCinematicaCeroTraeAlAldeanoYDialoga()
    {
        EnDemoA();
        var aldeano = Personaje("Aldeano");
        Colocar(-18);
        Hasta(() => Jugador.enCinematica, "Horizontal=-1");
        Assert.True(aldeano.enCinematica);
        Jugar("1, Horizontal=-1");
        float x = Licarion.transform.position.x;
        Jugar("5, Horizontal=-1, Jump");
        // Movement and Jump are held here, yet x and the Idle animation stay the same, which shows
        // the cutscene holds the player in place.
        Assert.Equal(x, Licarion.transform.position.x);
        Assert.Equal("Idle", Estado("Licarion"));
        Hasta(() => aldeano.mover == Characters.Mover.Ninguno, "Horizontal=-1");
        Assert.InRange(aldeano.transform.position.x - Licarion.transform.position.x, 1.9f, 2.2f);
        Decir(aldeano, 0);
        Decir(Jugador, 1);
        Decir(aldeano, 2);
        Decir(aldeano, 3);
        Decir(Jugador, 4);
        Assert.False(Jugador.enCinematica);
        Assert.False(aldeano.enCinematica);
    }

    [Fact]
    public void LaCinematicaUnoPideAcuerdaYDespideConNueveMuertes()
    {
        EnDemoA();
        var aldeana = Personaje("Aldeana");
        Colocar(-5);
        // Pressing E at x -5 starts nothing; at -9.5 the Cinematica_1 icon shows and E starts the
        // talk.
        Jugar("1, E", "2");
        Assert.False(Jugador.enCinematica);

        Colocar(-9.5f);
        Assert.True(Campo<GameObject>(Componente<Cinematicas>("Cinematica_1"), "icono").activeSelf);
        Jugar("1, E");
        Assert.True(Jugador.enCinematica && aldeana.enCinematica);
        Decir(aldeana, 0);
        Decir(Jugador, 1);
        Decir(aldeana, 2);
        Decir(aldeana, 3);
        Decir(Jugador, 4);
        Assert.False(Jugador.enCinematica);

        Jugar("1, E");
        Decir(aldeana, 8);
        Assert.False(Jugador.enCinematica);

        var gm = GameMaster.instancia;
        gm.contador = 9;
        Jugar("1, E");
        Decir(Jugador, 5);
        Decir(aldeana, 6);
        Decir(aldeana, 7);
        Jugar("1");
        Assert.Equal("Menu Principal", SceneManager.GetActiveScene().name);
        // Unity's == reports a destroyed object as null, so the old GameMaster is gone while
        // instancia already holds a new one.
        Assert.True(gm == null);
        Assert.NotNull(GameMaster.instancia);
        Jugar("1");
        Assert.Equal(0, GameMaster.instancia.contador);
    }
}
