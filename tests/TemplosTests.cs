/*
 * Tests praying at temples and the Demeter and Atenea abilities bound to Alpha1 and Alpha2. Rezar
 * stands 1.5 units left of a temple, presses E and waits up to 600 frames for Quieto, which is how
 * tests gain a favor before using an ability. Favores and Lanza look things up again on each
 * access; Lanza returns null when there is no spear, and SingleOrDefault throws if there is more
 * than one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using Xunit;
using static Partida;

public class TemplosTests
{
    static GodsFavors Favores => Licarion.GetComponent<GodsFavors>();
    static LanzaAtenea Lanza => Object.FindObjectsOfType<LanzaAtenea>().SingleOrDefault();

    // Reza en el templo hasta que Licarion queda libre.
    static void Rezar(float x)
    {
        Colocar(x - 1.5f);
        Jugar("1, E");
        Hasta(() => Jugador.nuevoEstado == Player.PlayerState.Quieto, maximo: 600);
    }

    [Fact]
    public void RezarEnUnTemploDaElFavorYMuestraSuHabilidad()
    {
        EnDemoA();
        var templo = Componente<Templos>("Templo de Demeter");
        var boton = Campo<GameObject>(templo, "boton");
        var cam = Componente<CinemachineShake>("CM vcam1");
        var ruido = Componente<Cinemachine.CinemachineVirtualCamera>("CM vcam1")
            .GetCinemachineComponent<Cinemachine.CinemachineBasicMultiChannelPerlin>();
        // Of the three positions 9, 11.5 and 10.5, only 10.5 shows the prompt button.
        foreach (var (x, visible) in new[] { (9f, false), (11.5f, false), (10.5f, true) })
        {
            Colocar(x);
            Assert.Equal(visible, boton.activeSelf);
        }
        Jugar("1, E");
        Assert.Equal(Player.PlayerState.Rezando, Jugador.nuevoEstado);
        Assert.Equal("T Rezar", Estado("Licarion"));
        // Thirteen frames into praying the button is hidden, psystem2 plays, the gain is 1 and the
        // camera zooms in.
        Jugar("13");
        Assert.False(boton.activeSelf);
        Assert.True(Campo<ParticleSystem>(templo, "psystem2").isPlaying);
        Assert.False(Campo<ParticleSystem>(templo, "psystem1").isPlaying);
        Assert.Equal(1, ruido.m_AmplitudeGain);
        Assert.Equal("ZoomIn", Estado("CM vcam1"));

        // When the temple is empty, psystem3 plays, the camera zooms out, the gain is 3 and
        // favorDemeter is 1; 73 frames later the panel shows ability 0's text and icon.
        Hasta(() => templo.vacio);
        Assert.True(Campo<ParticleSystem>(templo, "psystem3").isPlaying);
        Assert.Equal("ZoomOut", Estado("CM vcam1"));
        Assert.Equal(3, ruido.m_AmplitudeGain);
        Assert.Equal(1, Favores.favorDemeter);
        Jugar("73");
        Assert.Equal("ShowPanelInfo", Estado("Panel"));
        Assert.Equal(GameMaster.instancia.habilidades.lista[0].textoDeHabilidad, DelHud<TMPro.TextMeshProUGUI>("mensaje").text);
        Assert.Equal("Habilidad 0", DelHud<SpriteRenderer>("iconoDeAccion").sprite.name);
        Jugar("180");
        Assert.Equal("ClosePanelInfo", Estado("Panel"));
        // The panel closes while he is still praying; he is Quieto after 30 more frames, with the
        // empty temple sprite and the light at 0.
        Assert.Equal(Player.PlayerState.Rezando, Jugador.nuevoEstado);
        Jugar("30");
        Assert.Equal(Player.PlayerState.Quieto, Jugador.nuevoEstado);
        Assert.Equal("Templo vacio 0", Campo<SpriteRenderer>(templo, "sr").sprite.name);
        Assert.Equal(0, Campo<GameObject>(templo, "luz").GetComponent<Light2D>().intensity);

        // Pressing E again at the emptied temple does nothing and the favor stays 1.
        Jugar("1, E", "30");
        Assert.Equal(Player.PlayerState.Quieto, Jugador.nuevoEstado);
        Assert.Equal(1, Favores.favorDemeter);
    }

    [Fact]
    public void DemeterCuraSegunSuFavorYNoConSaludCompleta()
    {
        EnDemoA();
        // Sin el favor de Deméter no gasta magia.
        Datos.saludActual = 2;
        Jugar("1, Alpha1", "2");
        Assert.Equal(2, Datos.magiaActual);
        Rezar(12);
        Datos.saludActual = 2;
        // With favor 1, health goes from 2 to 3 and magic from 2 to 1; with favor 2, health goes
        // from 3 to 5 and magic from 1 to 0.
        Jugar("1, Alpha1");
        Assert.Equal(Player.PlayerState.Skill, Jugador.nuevoEstado);
        Assert.Equal(3, Datos.saludActual);
        Assert.Equal(1, Datos.magiaActual);
        Jugar("2");
        Assert.Equal(Player.PlayerState.Quieto, Jugador.nuevoEstado);
        Favores.GodEncounter("Demeter");
        Jugar("1, Alpha1", "2");
        Assert.Equal(5, Datos.saludActual);
        Assert.Equal(0, Datos.magiaActual);

        // Con salud completa no gasta magia.
        Datos.magiaActual = 2;
        // At full health, Alpha1 spends no magic.
        Jugar("1, Alpha1", "2");
        Assert.Equal(2, Datos.magiaActual);
    }

    [Fact]
    public void LaLanzaDeAteneaAtraviesaDesdeElFavorDos()
    {
        EnDemoA();
        // Without Atenea's favor Alpha2 makes no spear and spends no magic; praying at x = 17
        // raises the favor to 1 and both magic and its maximum to 3.
        Jugar("1, Alpha2", "30");
        Assert.Null(Lanza);
        Assert.Equal(2, Datos.magiaActual);

        Rezar(17);
        Assert.Equal(1, Favores.favorAtenea);
        Assert.Equal(3, Datos.magiaActual);
        Assert.Equal(3, Datos.magiaMax);

        var esqueleto = Personaje("Esqueleto");
        Colocar(esqueleto.transform.position.x - 8);
        Jugar("1, Alpha2");
        Assert.Equal("Skill_Atenea", Estado("Licarion"));
        Assert.Equal(2, Datos.magiaActual);
        Hasta(() => Lanza != null);
        Jugar("1");
        // The spear starts parented to OrigenLanza and flies at 10 once released; at favor 1 it
        // hits for 15 (30 to 15), makes the skeleton chase and is gone on the next frame.
        Assert.Equal(GameObject.Find("OrigenLanza").transform, Lanza.transform.parent);
        Hasta(() => Lanza.transform.parent == null);
        Jugar("1");
        Assert.Equal(10, Lanza.GetComponent<Rigidbody2D>().velocity.x);
        Hasta(() => Vida("Esqueleto") < 30);
        Assert.Equal(15, Vida("Esqueleto"));
        Assert.Equal(Characters.Estados.Persiguiendo, esqueleto.estado);
        Jugar("1");
        Assert.Null(Lanza);

        Favores.GodEncounter("Atenea");
        Jugar("60");
        Colocar(esqueleto.transform.position.x + 8);
        Licarion.transform.localScale = new Vector3(-1, 1, 1);
        // With favor 2, facing left via scale -1, the spear kills the skeleton and keeps flying at
        // -10, then disappears within 120 frames.
        Jugar("1, Joystick1Button5");
        Hasta(() => Vida("Esqueleto") <= 0);
        Jugar("1");
        Assert.NotNull(Lanza);
        Assert.Equal(-10, Lanza.GetComponent<Rigidbody2D>().velocity.x);
        Hasta(() => Lanza == null, maximo: 120);

        // Se rompe contra el suelo.
        Jugar("60");
        Colocar(-37);
        Licarion.transform.localScale = new Vector3(-1, 1, 1);
        Jugar("1, Alpha2");
        Hasta(() => Lanza != null && Lanza.transform.parent == null);
        Hasta(() => Lanza == null, maximo: 30);
        // Thrown left from x = -37, the spear breaks within 30 frames of release and Licarion
        // stays right of -38.
        Assert.True(Licarion.transform.position.x > -38);
    }
}
