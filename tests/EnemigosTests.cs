/*
 * Plays the Demo A scene through the Partida helpers and checks each enemy against fixed numbers:
 * pickups and the spot at x = -7 that restores stats and revives enemies, the skeleton's patrol,
 * chase, attack, return and death, the archer's arrows against the shield, the ghost's teleport,
 * the siren's sampled target and the generic Enemigo's health bar. Each test starts fresh with
 * EnDemoA and then alternates input lines run by Jugar or Hasta with assertions on objects found
 * by name. Matar is shared by several tests to kill an enemy with arrows fired from nine units to
 * its left.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Partida;

public class EnemigosTests
{
    /// <summary>
    /// Looked up through GameObject.Find on every access, so it always reflects whatever object is
    /// named "Esqueleto" at that moment.
    /// </summary>
    static Characters Esqueleto => Personaje("Esqueleto");

    // Dispara flechas desde fuera de su vista hasta que el enemigo muere.
    static void Matar(string nombre)
    {
        // The loop ends as soon as the private vidaActual, read through Vida, drops to zero or
        // below; i counts volleys, not frames.
        for (int i = 0; Vida(nombre) > 0; i++)
        {
            // With a cap of 20 volleys, a target that never dies fails with its own name instead
            // of looping forever.
            Assert.True(i < 20, nombre + " no muere");
            // Licarion is repositioned before every volley because the target may have moved since
            // the previous one.
            Colocar(Personaje(nombre).transform.position.x - 9);
            Jugar("2, Fire 3", "50");
        }
        // Two more frames after the kill let the death handling run before the caller asserts.
        Jugar("2");
    }

    /// <summary>
    /// Walking right over the pickups with full stats collects the arrows (quiver 18, Municion
    /// gone) but leaves the magic and health pickups on the ground. After the stats are lowered,
    /// walking back consumes them (magic 1 to 2, health 2 to 5). After both enemies are killed,
    /// stepping to x = -7 sets health 5, magic 2 and quiver 12, and revives both enemies at 30
    /// life.
    /// </summary>
    [Fact]
    public void LosRecogiblesYElAltar()
    {
        EnDemoA();
        var ataques = Licarion.GetComponent<Ataques>();
        Hasta(() => Licarion.transform.position.x > 9.5f, "Horizontal=1");
        Assert.Equal(18, ataques.carcajActual);
        Assert.Null(GameObject.Find("Municion"));
        // Con magia y salud al máximo se quedan en el suelo.
        Assert.NotNull(GameObject.Find("Plus Magia"));
        Assert.NotNull(GameObject.Find("Plus Salud"));
        Datos.magiaActual = 1;
        Datos.saludActual = 2;
        Hasta(() => Licarion.transform.position.x < 5, "Horizontal=-1");
        Assert.Equal(2, Datos.magiaActual);
        Assert.Equal(5, Datos.saludActual);
        Assert.Null(GameObject.Find("Plus Magia"));
        Assert.Null(GameObject.Find("Plus Salud"));

        Matar("Esqueleto");
        Matar("Arquero");
        // cajaDeContacto is private and read by reflection; its tag follows the skeleton's death
        // (EnemyDead) and revival (Enemy).
        var caja = Campo<GameObject>(Esqueleto, "cajaDeContacto");
        Assert.Equal("EnemyDead", caja.tag);
        Datos.saludActual = 2;
        Datos.magiaActual = 0;
        Colocar(-7);
        Assert.Equal(5, Datos.saludActual);
        Assert.Equal(2, Datos.magiaActual);
        Assert.Equal(12, ataques.carcajActual);
        foreach (var nombre in new[] { "Esqueleto", "Arquero" })
        {
            Assert.Equal(30, Vida(nombre));
            Assert.Equal("Enemy", GameObject.Find(nombre).tag);
        }
        Assert.Equal("Enemy", caja.tag);

        // Tocar la caja de contacto hiere, aunque se cubra con el escudo.
        Jugar("20");
        Colocar(Esqueleto.transform.position.x - 9);
        Jugar("3, Fire 2");
        // Placed half a unit left of and a tenth above the skeleton so the bodies overlap; even
        // with Fire 2 held, health drops from 5 to 4.
        Licarion.transform.position = Esqueleto.transform.position + new Vector3(-0.5f, 0.1f, 0);
        Jugar("3, Fire 2");
        Assert.Equal(4, Datos.saludActual);
    }

    /// <summary>
    /// Over 600 single frames the skeleton's x must range from about 31 to 37, with a Quieto pause,
    /// and its height must rise above 1.1 on the step.
    /// </summary>
    [Fact]
    public void ElEsqueletoPatrullaPersigueAtacaVuelveYMuere()
    {
        EnDemoA();
        float minimo = 99, maximo = 0, alto = 0;
        bool espera = false;
        for (int i = 0; i < 600; i++)
        {
            Jugar("1");
            var x = Esqueleto.transform.position.x;
            minimo = System.Math.Min(minimo, x);
            maximo = System.Math.Max(maximo, x);
            alto = System.Math.Max(alto, Esqueleto.transform.position.y);
            espera |= Esqueleto.estado == Characters.Estados.Quieto;
        }
        Assert.InRange(minimo, 30.8f, 31.2f);
        Assert.InRange(maximo, 36.8f, 37.2f);
        Assert.True(espera, "espera en los extremos");
        Assert.True(alto > 1.1f, "salta el escalón");

        // At 5.5 units the skeleton notices the player and starts chasing at 2.7.
        Colocar(Esqueleto.transform.position.x - 5.5f);
        Hasta(() => Esqueleto.estado == Characters.Estados.Persiguiendo);
        Assert.Equal(2.7f, Esqueleto.velocidad, 2);
        Hasta(() => Esqueleto.estado == Characters.Estados.Atacando);
        Assert.Equal("Ataque Enemigo 1", Estado("Esqueleto"));
        Hasta(() => Datos.saludActual == 4);
        // El golpe que para el escudo sacude la cámara.
        var ruido = GameObject.Find("CM vcam1").GetComponent<Cinemachine.CinemachineVirtualCamera>()
            .GetCinemachineComponent<Cinemachine.CinemachineBasicMultiChannelPerlin>();
        // Hasta holds Fire 2 every frame until the gain reaches 2; the next line shows the blocked
        // hit left health at 4.
        Hasta(() => ruido.m_AmplitudeGain == 2, "Fire 2");
        Assert.Equal(4, Datos.saludActual);

        // At x = 15 the player is far enough away that the skeleton switches to Regresando.
        Colocar(15);
        Hasta(() => Esqueleto.estado == Characters.Estados.Regresando);
        // Herido mientras vuelve, sin ver al jugador, no acelera más.
        Colocar(Esqueleto.transform.position.x - 9);
        Jugar("2, Fire 3");
        // One arrow takes life from 30 to 20, and the speed stays 2.7 rather than increasing.
        Hasta(() => Vida("Esqueleto") == 20);
        Assert.Equal(2.7f, Esqueleto.velocidad, 2);
        Hasta(() => Esqueleto.estado == Characters.Estados.Deambulando);
        // It comes to rest at x = 34, the middle of the 31 to 37 patrol span.
        Assert.Equal(34, Esqueleto.transform.position.x, 2);

        Colocar(Esqueleto.transform.position.x - 7);
        Jugar("2, Fire 3");
        Hasta(() => Vida("Esqueleto") == 10);
        Assert.True(Esqueleto.barraDeSalud.activeSelf);
        Jugar("20");
        // Twenty frames after the hit, the bar scale is 10 / 30 ≈ 0.33.
        Assert.Equal(0.33f, Campo<GameObject>(Esqueleto, "nivelDeBarra").transform.localScale.x, 2);
        // The bar hides on its own within 130 frames.
        Hasta(() => !Esqueleto.barraDeSalud.activeSelf, maximo: 130);

        var gm = GameMaster.instancia;
        Matar("Esqueleto");
        Assert.Equal("Dead", Estado("Esqueleto"));
        Assert.Equal("EnemyDead", Esqueleto.tag);
        Assert.Equal(Characters.Estados.Muerto, Esqueleto.estado);
        // contador counts this kill once; calling ActualizarVida(10) on the dead skeleton neither
        // revives it nor counts again, so contador stays 1 and life stays 0.
        Assert.Equal(1, gm.contador);
        Esqueleto.ActualizarVida(10);
        Jugar("5");
        Assert.Equal(1, gm.contador);
        Assert.Equal(0, Vida("Esqueleto"));
    }

    [Fact]
    public void ElArqueroDisparaHaciaDondeMiraYElEscudoLoParaSinAguante()
    {
        EnDemoA();
        // From x = 48 the archer fires; Single asserts that exactly one arrow exists one frame
        // after the first appears, and its negative x velocity means it flies left.
        Colocar(48);
        Hasta(() => Object.FindObjectsOfType<Flecha>().Any(f => f.name.StartsWith("Flecha enemiga")));
        Jugar("1");
        Assert.True(Object.FindObjectsOfType<Flecha>().Single().GetComponent<Rigidbody2D>().velocity.x < 0);
        Hasta(() => Datos.saludActual == 4);

        Jugar("60");
        // The first wait also ends on a health drop or on no arrows, so it cannot hang; the next
        // two waits see a fresh arrow appear and vanish while the shield is held, with health 4
        // and stamina 3 unchanged.
        Hasta(() => Datos.aguanteActual < 3 || Datos.saludActual < 4 || Object.FindObjectsOfType<Flecha>().Length == 0, "Fire 2");
        Hasta(() => Object.FindObjectsOfType<Flecha>().Length == 1, "Fire 2");
        Hasta(() => Object.FindObjectsOfType<Flecha>().Length == 0, "Fire 2");
        Assert.Equal(4, Datos.saludActual);
        Assert.Equal(3, Datos.aguanteActual);
    }

    [Fact]
    public void ElFantasmaSeTeletransportaJuntoAlJugador()
    {
        EnDemoA();
        var fantasma = Personaje("Fantasma");
        // Counts the GenericPS effects already present, so that exactly one new effect can be
        // asserted when the ghost reacts.
        int efectos = Cuantos<GenericPS>();
        Colocar(fantasma.transform.position.x - 5);
        // Approached from 5 units, the ghost enters Stop, untagged, playing Dead, and stays so for
        // 55 frames; 6 frames later it is chasing, tagged Enemy, about 1.5 units from Licarion.
        Hasta(() => fantasma.estado == Characters.Estados.Stop);
        Assert.Equal("Untagged", fantasma.tag);
        Assert.Equal("Dead", Estado("Fantasma"));
        Assert.Equal(efectos + 1, Cuantos<GenericPS>());
        Jugar("55");
        Assert.Equal(Characters.Estados.Stop, fantasma.estado);
        Jugar("6");
        Assert.Equal(Characters.Estados.Persiguiendo, fantasma.estado);
        Assert.Equal("Enemy", fantasma.tag);
        Assert.Equal(1.5f, Mathf.Abs(fantasma.transform.position.x - Licarion.transform.position.x), 1);
        Jugar("60");
        Assert.Equal(Characters.Estados.Persiguiendo, fantasma.estado);

        Matar("Fantasma");
        int conMuerte = Cuantos<GenericPS>();
        Jugar("30");
        Assert.Equal(Characters.Estados.Muerto, fantasma.estado);
        // After death, the number of effects must not grow over 30 frames.
        Assert.True(Cuantos<GenericPS>() <= conMuerte);
    }

    [Fact]
    public void LaSirenaVaHaciaLaPosicionDelJugadorCadaDosDecimas()
    {
        EnDemoA();
        var sirena = GameObject.Find("Sirena").transform;
        Jugar("60");
        Vector3 antes = sirena.position;
        Jugar("30");
        // In 30 frames the siren moves 1.5 units toward the player and then reaches his exact
        // position.
        Assert.Equal(1.5f, Vector3.Distance(antes, sirena.position), 1);
        Hasta(() => Vector3.Distance(sirena.position, Licarion.transform.position) < 0.01f);
        Jugar("6, Horizontal=1");
        // After Licarion moves right for 6 frames the siren lags by more than 0.3, then closes in
        // again within 60 frames.
        Assert.True(Vector3.Distance(sirena.position, Licarion.transform.position) > 0.3f, "sigue un objetivo muestreado");
        Jugar("60");
        Assert.True(Vector3.Distance(sirena.position, Licarion.transform.position) < 0.01f);
    }

    [Fact]
    public void ElEnemigoMuestraSuBarraYAlTocarHiereAlJugador()
    {
        EnDemoA();
        var enemigo = Componente<Enemigo>("Enemigo");
        Assert.False(enemigo.barraDeSalud.activeSelf);
        // Thirty damage leaves the bar at 0.75; the reflejo bar starts above that and reaches 0.75
        // after 30 frames; 90 frames later the bar is hidden.
        enemigo.TakeDamage(30);
        Jugar("1");
        Assert.True(enemigo.barraDeSalud.activeSelf);
        Assert.Equal(0.75f, enemigo.barra.transform.localScale.x, 2);
        Assert.True(enemigo.reflejo.transform.localScale.x > 0.75f);
        Jugar("30");
        Assert.Equal(0.75f, enemigo.reflejo.transform.localScale.x, 2);
        Jugar("90");
        Assert.False(enemigo.barraDeSalud.activeSelf);

        Colocar(84);
        // Walking right from x = 84 touches the enemy, which takes health to 4; a further 90
        // damage, 120 in all, removes the object.
        Hasta(() => Datos.saludActual == 4, "Horizontal=1", 120);
        enemigo.TakeDamage(90);
        Jugar("1");
        Assert.Null(GameObject.Find("Enemigo"));
    }
}
