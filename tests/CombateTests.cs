/*
 * Plays combat in Demo A through the Partida helpers. It covers the shield and its stamina, the
 * sword combo, the reach of standing, crouching and air hits, the bow's arrow count and fire rate,
 * arrows on impact, and damage up to death and scene reload. Licarion is mostly placed relative to
 * the skeleton's x, so the distances in the tests are gaps to that enemy.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Partida;

public class CombateTests
{
    static Characters Esqueleto => Personaje("Esqueleto");
    /// <summary>
    /// Amplitude gain of the Perlin noise on the CM vcam1 virtual camera; 0 means no shake.
    /// </summary>
    static float Temblor => GameObject.Find("CM vcam1").GetComponent<Cinemachine.CinemachineVirtualCamera>()
        .GetCinemachineComponent<Cinemachine.CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain;
    /// <summary>
    /// Counts every AudioSource holding the named clip, whether it is playing or not.
    /// </summary>
    static int Sonidos(string clip) => Object.FindObjectsOfType<AudioSource>().Count(a => a.clip.name == clip);
    static Flecha[] Flechas => Object.FindObjectsOfType<Flecha>();

    [Fact]
    public void ElEscudoGastaAguanteQueSeRegeneraYSinAguanteElGolpeHiere()
    {
        EnDemoA();
        var relleno = Campo<Image>(Componente<CanvasController>("CanvasController"), "indicadorAguante");
        Colocar(Esqueleto.transform.position.x - 3);
        Jugar("5, Fire 2");
        Assert.Equal(Player.PlayerState.Escudo, Jugador.nuevoEstado);
        Assert.Equal("Shield", Estado("Licarion"));
        Hasta(() => Datos.aguanteActual < 3, "Fire 2");
        // Blocking near the skeleton takes stamina from 3 to 2 while health stays at 5.
        Assert.Equal(2, Datos.aguanteActual, 2);
        Assert.Equal(5, Datos.saludActual);
        Jugar("10, Fire 2");
        // 2 of 3 stamina is a fill of about 0.67, the low end of the accepted range.
        Assert.InRange(relleno.fillAmount, 0.67f, 0.95f);

        // Lejos del esqueleto, el aguante vuelve tras delayRegeneracion.
        Jugar("40, Horizontal=-1");
        Assert.Equal(2, Datos.aguanteActual, 2);
        Hasta(() => Datos.aguanteActual > 2.2f);
        // Lejos, se llena justo hasta el máximo.
        Colocar(15);
        Hasta(() => Datos.aguanteActual >= 3);
        Jugar("5");
        Assert.Equal(3, Datos.aguanteActual);
        Hasta(() => Esqueleto.estado == Characters.Estados.Deambulando);

        Colocar(Esqueleto.transform.position.x - 3);
        Jugar("5, Fire 2, Vertical=-1");
        Assert.Equal(Player.PlayerState.Escudo_agachado, Jugador.nuevoEstado);
        Assert.Equal("ShieldCover", Estado("Licarion"));
        // Crouched blocking is held until the shield effect plays. By then stamina is 0 while
        // health is still 5, and the next hit costs one health.
        Hasta(() => Estado("EfectoEscudo") == "EfectoEscudo", "Fire 2, Vertical=-1", 1500);
        Assert.Equal(0, Datos.aguanteActual);
        Assert.Equal(5, Datos.saludActual);
        Hasta(() => Datos.saludActual == 4, "Fire 2, Vertical=-1");
    }

    [Fact]
    public void ElComboEncadenaTresAtaquesConSuSonido()
    {
        EnDemoA();
        Jugar("1, Fire 1");
        Assert.Equal("Attack1", Estado("Licarion"));
        Jugar("10", "1, Fire 1");
        Hasta(() => Estado("Licarion") == "Attack2");
        Jugar("10", "1, Fire 1");
        Hasta(() => Estado("Licarion") == "Attack3");
        Jugar("8");
        Assert.NotEqual(0, Sonidos("Espadazo"));
        Hasta(() => Jugador.nuevoEstado == Player.PlayerState.Quieto);

        // Moverse durante el ataque no borra el siguiente ataque guardado.
        Jugar("1, Fire 1", "3", "1, Fire 1, Horizontal=1", "14, Horizontal=1");
        Hasta(() => Estado("Licarion") == "Attack2", "", 30);
    }

    [Fact]
    public void CadaGolpeHiereEnSuZonaYSacudeLaCamara()
    {
        // De pie alcanza más lejos que agachado; cada caso en una partida nueva.
        void Golpe(float distancia, string entrada, string animacion, int vida)
        {
            EnDemoA();
            Colocar(Esqueleto.transform.position.x - distancia);
            Jugar("5" + entrada, "1, Fire 1" + entrada, "14" + entrada);
            Assert.Equal(animacion, Estado("Licarion"));
            if (vida > 0) Assert.Equal(vida, Vida("Esqueleto"));
        }
        Golpe(1.75f, "", "Attack1", 20);
        // A landed hit sets the shake gain to 1.5, and the gain is 0 again after Jugar("10").
        Assert.Equal(1.5f, Temblor);
        Jugar("10");
        Assert.Equal(0, Temblor);
        // A standing hit reaches at 1.75 and takes life from 30 to 20. A crouching hit does not
        // reach at 1.75 but does reach at 1.2.
        Golpe(1.75f, ", Vertical=-1", "Ataque Agachado 1", 30);
        Golpe(1.2f, ", Vertical=-1", "Ataque Agachado 1", 20);
        Golpe(1.5f, ", Jump", "Ataque Aire 3", 0);
        Assert.NotEqual(0, Sonidos("Espadazo"));
    }

    [Fact]
    public void ElArcoDisparaHaciaDondeMiraGastaFlechasYRespetaLaCadencia()
    {
        EnDemoA();
        var ataques = Licarion.GetComponent<Ataques>();
        Jugar("2, Fire 3");
        Assert.Equal("GroundShot", Estado("Licarion"));
        Hasta(() => Flechas.Length == 1);
        Jugar("1");
        Assert.Equal(12, Flechas[0].GetComponent<Rigidbody2D>().velocity.x);
        // The quiver starts at 12 and each shot spends one arrow: 11 here, 10 after the left shot,
        // 9 crouched and 8 in the air.
        Assert.Equal(11, ataques.carcajActual);
        Jugar("1");
        Assert.Equal("11", DelHud<TMPro.TextMeshProUGUI>("flechas").text);

        Hasta(() => Jugador.nuevoEstado == Player.PlayerState.Quieto);
        Jugar("1, Horizontal=-1", "2, Fire 3", "30");
        // Firing again right after the first shot spends nothing; only holding Fire 3 later gets
        // the next arrow out.
        Assert.Equal(11, ataques.carcajActual);
        Hasta(() => ataques.carcajActual == 10, "Fire 3, Horizontal=-1");
        Jugar("1");
        Assert.Contains(Flechas, f => f.GetComponent<Rigidbody2D>().velocity.x == -12);
        Hasta(() => Flechas.Length == 0);

        Hasta(() => Jugador.nuevoEstado == Player.PlayerState.Quieto, "", 120);
        Jugar("30", "5, Vertical=-1", "2, Vertical=-1, Fire 3");
        Assert.Equal("CoverShot", Estado("Licarion"));
        Hasta(() => Flechas.Length == 1, "Vertical=-1");
        Assert.Equal(0.6f, Flechas[0].transform.position.y, 2);

        // Al levantarse no sale una segunda flecha.
        Jugar("60");
        Assert.Equal(9, ataques.carcajActual);
        Jugar("10, Jump", "2, Jump, Fire 3");
        Assert.Equal("AirShot", Estado("Licarion"));
        Hasta(() => ataques.carcajActual == 8);

        Jugar("60");
        ataques.carcajActual = 0;
        Jugar("2, Fire 3", "30");
        Assert.Equal(Player.PlayerState.Quieto, Jugador.nuevoEstado);
        Assert.Equal(0, ataques.carcajActual);

        // Un golpe que corta el disparo no deja el arco bloqueado.
        ataques.carcajActual = 5;
        Jugar("2, Fire 3");
        Datos.TakeDamage(1, true, false, Licarion.transform.position, Licarion.transform.position + new Vector3(1, 0, 0));
        Jugar("60", "2, Fire 3", "20");
        // The shot after the hit still spends an arrow, taking the count from 5 to 4.
        Assert.Equal(4, ataques.carcajActual);
    }

    [Fact]
    public void LaFlechaHiereYProvocaSeClavaEnElSueloOSeDesvanece()
    {
        EnDemoA();
        Colocar(Esqueleto.transform.position.x - 7);
        Jugar("2, Fire 3");
        // From 7 units away, an arrow takes the skeleton from 30 to 20 life and makes it chase,
        // and the arrow is gone after the hit.
        Hasta(() => Vida("Esqueleto") == 20);
        Assert.Equal(Characters.Estados.Persiguiendo, Esqueleto.estado);
        Assert.Empty(Flechas);

        Colocar(-37);
        Licarion.transform.localScale = new Vector3(-1, 1, 1);
        Jugar("60", "2, Fire 3");
        Hasta(() => Flechas.Length == 1);
        Jugar("1");
        // Near x -37 the arrow stops with zero x velocity. It is still there after Jugar("100")
        // and gone after a further Jugar("25").
        Hasta(() => Flechas[0].GetComponent<Rigidbody2D>().velocity.x == 0);
        Jugar("100");
        Assert.Single(Flechas);
        Jugar("25");
        Assert.Empty(Flechas);

        Colocar(-39.5f);
        Licarion.transform.localScale = new Vector3(-1, 1, 1);
        Jugar("60", "2, Fire 3");
        Hasta(() => Licarion.GetComponent<Ataques>().carcajActual == 10);
        Jugar("1");
        // At -39.5 the shot spends an arrow, yet no arrow exists after Jugar("1").
        Assert.Empty(Flechas);
    }

    [Fact]
    public void ElGolpeQuitaSaludEmpujaYAlMorirSeRecargaLaEscena()
    {
        EnDemoA();
        Colocar(Esqueleto.transform.position.x - 3);
        // With no input, 3 units from the skeleton, the first hit takes health from 5 to 4, sets
        // immunity and pushes the player left, away from the hit.
        Hasta(() => Datos.saludActual == 4);
        Assert.Equal(Player.PlayerState.InDamage, Jugador.nuevoEstado);
        Assert.Equal("Damage", Estado("Licarion"));
        Assert.True(Datos.inmune);
        Assert.True(Licarion.GetComponent<Rigidbody2D>().velocity.x < 0, "empujado lejos del golpe");
        Hasta(() => !Datos.inmune);
        Assert.Equal(Player.PlayerState.Quieto, Jugador.nuevoEstado);

        Hasta(() => !Jugador.vivo, maximo: 1500);
        Assert.Equal("Transicion GameOver", Estado("Transicion"));
        Jugar("200");
        // Health reads -2000 during the game over transition, and the reload restores 5 health at
        // x 0.
        Assert.Equal(-2000, Datos.saludActual);
        Jugar("20");
        Assert.Equal("Demo A", SceneManager.GetActiveScene().name);
        Assert.Equal(5, Datos.saludActual);
        Assert.Equal(0, Licarion.transform.position.x);
        Assert.True(Jugador.vivo);
    }
}
