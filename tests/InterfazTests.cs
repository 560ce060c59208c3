/*
 * Checks the HUD orbs and shield logo, camera sizing, shake and zoom, background scrolling, and
 * the removal of short-lived sound and particle objects. Vcam and Ruido find the Cinemachine
 * camera and its Perlin noise again on each access. Parametro reads an Animator parameter by name.
 * Tests set player stats directly, advance frames and assert on Animator state names and
 * parameters.
 */
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Partida;

public class InterfazTests
{
    static CinemachineVirtualCamera Vcam => Componente<CinemachineVirtualCamera>("CM vcam1");
    static CinemachineBasicMultiChannelPerlin Ruido => Vcam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
    /// <summary>
    /// Returns a boxed object, so each assertion compares against the parameter's own type: float
    /// 5f, int 0 or bool false.
    /// </summary>
    static object Parametro(string objeto, string nombre) => Componente<Animator>(objeto).GetParameter(nombre);

    [Fact]
    public void LosOrbesYElHudSiguenAlJugador()
    {
        EnDemoA();
        Jugar("30");
        Assert.Equal("Reposo", Estado("Orbe Vida"));
        Assert.Equal(5f, Parametro("OrbeVida", "Ids"));
        Assert.Equal(2f, Parametro("OrbeAguante", "value"));
        // Lowering health to 2 plays Disminuir and sets Ids to 2; raising it to 3 plays
        // Restablecer, which returns to Reposo within 35 frames.
        Datos.saludActual = 2;
        Jugar("1");
        Assert.Equal("Disminuir", Estado("Orbe Vida"));
        Assert.Equal(2f, Parametro("OrbeVida", "Ids"));
        Datos.saludActual = 3;
        Jugar("1");
        Assert.Equal("Restablecer", Estado("Orbe Vida"));
        Jugar("35");
        Assert.Equal("Reposo", Estado("Orbe Vida"));
        Datos.magiaActual = 0;
        Jugar("1");
        Assert.Equal("Disminuir", Estado("Orbe Magia"));
        Assert.Equal(0f, Parametro("OrbeAguante", "value"));

        Assert.Equal(0, Parametro("LogoEscudo", "Born"));
        // Meeting Atenea sets Born on both shield images; ShieldIsReady follows shieldReady, which
        // becomes true 32 frames after Recargar is played.
        Licarion.GetComponent<GodsFavors>().GodEncounter("Atenea");
        Jugador.shieldReady = false;
        Jugar("1");
        Assert.Equal(1, Parametro("LogoEscudo", "Born"));
        Assert.Equal(1, Parametro("EscudoVacio", "Born"));
        Assert.Equal(false, Parametro("LogoEscudo", "ShieldIsReady"));
        Componente<Animator>("LogoEscudo").Play("Recargar");
        Jugar("32");
        Assert.True(Jugador.shieldReady);
        Assert.Equal(true, Parametro("LogoEscudo", "ShieldIsReady"));
        Assert.Equal("Tecla E", Componente<SpriteRenderer>("BotonDeTutorial").sprite.name);

        // Restarting with mando "Mando" swaps the tutorial sprite from "Tecla E" to "Boton Y".
        EnDemoA(mando: "Mando");
        Assert.Equal("Boton Y", Componente<SpriteRenderer>("BotonDeTutorial").sprite.name);
    }

    [Fact]
    public void LaCamaraSeAjustaALaAlturaDePantallaTiemblaYHaceZoom()
    {
        // Both sizes equal the screen height divided by 128: 768 gives 6 and 1080 gives 8.4375.
        // The Main Camera gets the same value, and at height 768 the Animator states carry a "768"
        // suffix.
        EnDemoA(768);
        Assert.Equal(6, Vcam.m_Lens.OrthographicSize);
        Assert.Equal("StandBy 768", Estado("CM vcam1"));
        Assert.Equal(6, Componente<Camera>("Main Camera").orthographicSize);
        Componente<CinemachineShake>("CM vcam1").Acercar();
        Assert.Equal("ZoomIn 768", Estado("CM vcam1"));

        EnDemoA();
        var shake = Componente<CinemachineShake>("CM vcam1");
        Assert.Equal(8.4375f, Vcam.m_Lens.OrthographicSize);
        Assert.Equal("StandBy", Estado("CM vcam1"));
        Assert.Equal(8.4375f, Componente<Camera>("Main Camera").orthographicSize);

        // Shake(2, 0.5f) keeps the gain at 2 through 29 frames, and it is 0 after 31.
        shake.Shake(2, 0.5f);
        Assert.Equal(2, Ruido.m_AmplitudeGain);
        Jugar("29");
        Assert.Equal(2, Ruido.m_AmplitudeGain);
        Jugar("2");
        Assert.Equal(0, Ruido.m_AmplitudeGain);
        shake.Shake(2, 0.5f);
        // StopShake clears the gain at once, and nothing restores it over 40 frames.
        shake.StopShake(2);
        Assert.Equal(0, Ruido.m_AmplitudeGain);
        Jugar("40");
        Assert.Equal(0, Ruido.m_AmplitudeGain);

        shake.Acercar();
        Jugar("15");
        // Cancelling 15 frames into the zoom switches to ZoomOut at normalized time 0.75 instead
        // of restarting it; ReactivarZoom then starts ZoomIn at 0.
        shake.CancelarZoom();
        var estado = Componente<Animator>("CM vcam1").GetCurrentAnimatorStateInfo(0);
        Assert.Equal("ZoomOut", Estado("CM vcam1"));
        Assert.Equal(0.75f, estado.normalizedTime, 2);
        Jugar("75");
        shake.ReactivarZoom();
        Assert.Equal("ZoomIn", Estado("CM vcam1"));
        Assert.Equal(0f, Componente<Animator>("CM vcam1").GetCurrentAnimatorStateInfo(0).normalizedTime, 2);

        Jugar("30, Horizontal=1");
        var fondo = Componente<RawImage>("Fondo");
        // The background's uvRect.x tracks the camera x times 0.01; at y = 40 uvRect.y is 0.05.
        Assert.Equal(Componente<Camera>("Main Camera").transform.position.x * 0.01f, fondo.uvRect.x, 2);
        Colocar(0, 40);
        Assert.Equal(0.05f, fondo.uvRect.y, 4);
    }

    [Fact]
    public void SonidosYEfectosSeRetiranAlAcabar()
    {
        EnDemoA();
        Hasta(() => Object.FindObjectsOfType<AudioSource>().Any(a => a.clip.name == "Salto"), "Jump");
        // The jump sound plays at pitch 1.2 and volume 0.8 and is destroyed between frames 17 and
        // 20.
        var salto = Object.FindObjectsOfType<AudioSource>().Single(a => a.clip.name == "Salto");
        Assert.Equal(1.2f, salto.pitch);
        Assert.Equal(0.8f, salto.volume);
        Assert.True(salto.isPlaying);
        Jugar("17");
        // These checks use Unity's overloaded == on Object, which makes a destroyed component
        // equal null even though the C# reference still exists.
        Assert.False(salto == null);
        Jugar("3");
        Assert.True(salto == null);

        Hasta(() => Cuantos<GenericPS>() == 1);
        var polvo = Object.FindObjectsOfType<GenericPS>().Single();
        Jugar("1");
        Assert.True(polvo.GetComponent<ParticleSystem>().isPlaying);
        // The landing dust object is destroyed between 110 and 120 frames after it appears.
        Jugar("110");
        Assert.False(polvo == null);
        Jugar("10");
        Assert.True(polvo == null);

        Colocar(Personaje("Esqueleto").transform.position.x - 1.5f);
        Jugar("1, Fire 1", "8");
        var espadazo = Object.FindObjectsOfType<AudioSource>().Single(a => a.clip.name == "Espadazo");
        // The sword sound's pitch varies, so only the 0.9 to 1.1 range is asserted.
        Assert.InRange(espadazo.pitch, 0.9f, 1.1f);

        // El efecto del fantasma lleva un SoundFX que se retira al pasar su vida.
        var fantasma = Personaje("Fantasma");
        Colocar(fantasma.transform.position.x - 5);
        Hasta(() => Object.FindObjectsOfType<SoundFX>().Length == 1);
        var sonido = Object.FindObjectsOfType<SoundFX>().Single();
        // The ghost's SoundFX is removed between 58 and 62 frames after it appears.
        Jugar("58");
        Assert.False(sonido == null);
        Jugar("4");
        Assert.True(sonido == null);
    }
}
