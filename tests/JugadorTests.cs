/*
 * Drives Licarion's Player component with scripted axes and buttons and checks movement numbers:
 * run speed and facing, variable jump height, buffered jumps without a double jump, coyote time,
 * the crouch collider sizes and the one-way platform. One test covers the separate
 * BasicCharacterController2D on Aldeana. Saltar is the shared helper that measures the peak height
 * of a jump.
 */
using System;
using UnityEngine;
using Xunit;
using static Partida;

public class JugadorTests
{
    // Salta con Jump pulsado durante los fotogramas dados y devuelve la altura máxima hasta aterrizar.
    static float Saltar(int pulsado)
    {
        float maxima = 0;
        // Runs for at least 20 frames, or as long as Jump is held, and then until the state
        // returns to Quieto, so the whole arc up to landing is measured.
        for (int i = 0; i < Math.Max(pulsado, 20) || Jugador.nuevoEstado != Player.PlayerState.Quieto; i++)
        {
            Jugar(i < pulsado ? "1, Jump" : "1");
            maxima = Math.Max(maxima, Licarion.transform.position.y);
        }
        return maxima;
    }

    [Fact]
    public void CorreAVelocidadMirandoAdondeVaYSeDetieneAlSoltar()
    {
        EnDemoA();
        // Thirty-one frames to the right reach x ≈ 2.5; 12 frames to the left flip scale.x to -1
        // and end near 1.6; two idle frames stop the run.
        Jugar("31, Horizontal=1");
        Assert.Equal(Player.PlayerState.Corriendo, Jugador.nuevoEstado);
        Assert.Equal("Run", Estado("Licarion"));
        Assert.Equal(2.5f, Licarion.transform.position.x, 1);
        Jugar("12, Horizontal=-1");
        Assert.Equal(-1, Licarion.transform.localScale.x);
        Assert.InRange(Licarion.transform.position.x, 1.5f, 1.7f);
        Jugar("2");
        Assert.Equal(Player.PlayerState.Quieto, Jugador.nuevoEstado);
        Assert.Equal("Idle", Estado("Licarion"));
    }

    [Fact]
    public void SaltaMasSiMantieneYAterrizaConPolvoYPisada()
    {
        EnDemoA();
        // The first jump lands with exactly one dust effect and a Pisada sound; holding Jump for
        // 30 frames must beat a 2-frame tap by more than one unit, and the tap must still exceed
        // 1.2.
        float alto = Saltar(30);
        Assert.Equal(1, Cuantos<GenericPS>());
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.clip.name == "Pisada");
        float bajo = Saltar(2);
        Assert.True(alto > bajo + 1 && bajo > 1.2f, $"alto {alto}, bajo {bajo}");
    }

    [Fact]
    public void ElSaltoPulsadoAntesDeAterrizarSeGuardaYNoHayDobleSalto()
    {
        EnDemoA();
        Jugar("10, Jump");
        Hasta(() => Jugador.nuevoEstado == Player.PlayerState.Caida);
        float y = Licarion.transform.position.y;
        // Pressing Jump during the fall does not lift him; pressing it when landing gives upward
        // velocity.
        Jugar("1, Jump", "10");
        Assert.True(Licarion.transform.position.y < y, "no hay segundo salto en el aire");
        Hasta(() => Licarion.transform.position.y < 1.5f);
        Jugar("15, Jump");
        Assert.True(Licarion.GetComponent<Rigidbody2D>().velocity.y > 0, "vuelve a saltar al aterrizar");
    }

    [Fact]
    public void ElCoyoteTimePermiteSaltarJustoDespuesDeSalirDelBorde()
    {
        EnDemoA();
        Colocar(-3, 3.2f);
        Jugar("30");
        // Placed at y = 3.2 on the ledge, he settles at 3.15.
        Assert.Equal(3.15f, Licarion.transform.position.y, 2);
        Hasta(() => !Jugador.detectaSuelo, "Horizontal=1");
        // Jump pressed within frames 5 to 8 after the ground is lost still launches; pressed
        // within frames 11 to 14 it does not.
        Jugar("4, Horizontal=1", "4, Jump");
        Assert.True(Licarion.GetComponent<Rigidbody2D>().velocity.y > 0, "salta dentro del coyote time");

        Colocar(-3, 3.2f);
        Jugar("30");
        Hasta(() => !Jugador.detectaSuelo, "Horizontal=1");
        Jugar("10, Horizontal=1", "4, Jump");
        Assert.True(Licarion.GetComponent<Rigidbody2D>().velocity.y < 0, "pasado el coyote time no salta");
    }

    [Fact]
    public void AgachadoNoAvanzaPeroGiraYLaCajaCambiaDeTamano()
    {
        EnDemoA();
        var caja = Licarion.GetComponent<BoxCollider2D>();
        Assert.Equal(1.8f, caja.size.y, 2);
        // While crouched, holding left turns him to face -1 without leaving x = 0, and the
        // collider height drops from 1.8 to 1.1; in a fall after a jump it is 1.6.
        Jugar("5, Vertical=-1", "20, Vertical=-1, Horizontal=-1");
        Assert.Equal(Player.PlayerState.Agachado, Jugador.nuevoEstado);
        Assert.Equal("Cover", Estado("Licarion"));
        Assert.Equal(0f, Licarion.transform.position.x, 2);
        Assert.Equal(-1, Licarion.transform.localScale.x);
        Assert.Equal(1.1f, caja.size.y, 2);
        Jugar("2", "20, Jump");
        Hasta(() => Jugador.nuevoEstado == Player.PlayerState.Caida);
        Assert.Equal(1.6f, caja.size.y, 2);
    }

    [Fact]
    public void LaPlataformaSeAtraviesaConArribaYSostieneSinEl()
    {
        EnDemoA();
        var borde = GameObject.Find("Plataforma").GetComponent<EdgeCollider2D>();
        Colocar(-4);
        // Without UpArrow the platform stays solid and stops the jump below y = 2; with UpArrow
        // its edge becomes a trigger, then turns solid again and he stands on it at 3.15.
        Jugar("30, Jump", "30");
        Assert.False(borde.isTrigger);
        Assert.True(Licarion.transform.position.y < 2, "choca con la plataforma sólida");

        Jugar("30, Jump, UpArrow");
        Assert.True(borde.isTrigger);
        Jugar("60");
        Assert.False(borde.isTrigger);
        Assert.Equal(3.15f, Licarion.transform.position.y, 2);
        Assert.True(Jugador.detectaSuelo);
    }

    [Fact]
    public void ElControladorBasicoDetectaSueloGuardaElSaltoYDaCoyoteTime()
    {
        EnDemoA();
        var aldeana = GameObject.Find("Aldeana").GetComponent<BasicCharacterController2D>();
        Jugar("1");
        Assert.True(aldeana.detectaSuelo2 && aldeana.puedeSaltar);
        Jugar("1, Jump");
        // Private queue read by reflection; a single Jump entry survives 12 frames and is gone by
        // frame 14.
        var buffer = Campo<System.Collections.Generic.Queue<string>>(aldeana, "inputBuffer");
        Assert.Single(buffer);
        Jugar("11");
        Assert.Single(buffer);
        Jugar("2");
        Assert.Empty(buffer);

        // Placed in mid-air, puedeSaltar stays true 5 frames after the ground is lost and is false
        // by frame 8; it becomes true again on landing.
        aldeana.transform.position = new Vector3(-10, 6, 0);
        Jugar("1");
        Assert.False(aldeana.detectaSuelo2);
        Jugar("4");
        Assert.True(aldeana.puedeSaltar);
        Jugar("3");
        Assert.False(aldeana.puedeSaltar);
        Hasta(() => aldeana.detectaSuelo2);
        Assert.True(aldeana.puedeSaltar);
    }
}
