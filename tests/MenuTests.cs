/*
 * Drives the main menu with named input lines and finds the highlighted option by which option
 * text uses the font "Fuente seleccionada". It also checks that Jugar keeps the same GameMaster
 * into Demo A with its theme, that Salir requests quit, the loaded text list counts, and the
 * Barquito's loop.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Returns null when no option has the selected font, and the caller's Assert.Equal then fails.
    /// </summary>
    static string Seleccion()
    {
        foreach (var nombre in new[] { "Jugar", "Salir" })
            if (Partida.Componente<TextMeshProUGUI>(nombre).font.name == "Fuente seleccionada") return nombre;
        return null;
    }

    [Fact]
    public void LaSeleccionDaLaVueltaEnAmbosSentidosYElCursorSeDesliza()
    {
        Juego.Iniciar();
        // With two options, each move from either end wraps, so Menu Down and both DPAD directions
        // alternate between Jugar and Salir.
        Partida.Jugar("1", "1, Menu Down", "2");
        Assert.Equal("Salir", Seleccion());
        float y = GameObject.Find("Cursor").transform.position.y;
        Assert.True(y < -1 && y > -2.5f, "el cursor se desliza hacia Salir");
        Partida.Jugar("30");
        // The cursor is between -1 and -2.5 while sliding and rests at exactly -2.5 after 30 more
        // frames.
        Assert.Equal(-2.5f, GameObject.Find("Cursor").transform.position.y, 3);

        Partida.Jugar("1, Menu Down", "1");
        Assert.Equal("Jugar", Seleccion());
        Partida.Jugar("1, DPAD Vertical=1", "1");
        Assert.Equal("Salir", Seleccion());
        Partida.Jugar("1, DPAD Vertical=-1", "1");
        Assert.Equal("Jugar", Seleccion());
    }

    [Fact]
    public void JugarCambiaLaMusicaYCargaDemoAConElMismoGameMaster()
    {
        Juego.Iniciar();
        var gm = GameMaster.instancia;
        Partida.Jugar("1", "1, Submit");
        // The transition starts right away, but the scene is still Menu Principal until the 100
        // frames have run.
        Assert.Equal("TransicionMenu 2", Partida.Estado("Panel"));
        Assert.Equal("Menu Principal", SceneManager.GetActiveScene().name);
        Partida.Jugar("100");
        Assert.Equal("Demo A", SceneManager.GetActiveScene().name);
        Assert.Same(gm, GameObject.Find("Game Master").GetComponent<GameMaster>());
        Assert.Equal("Tema de Demo A", gm.GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void SalirTerminaElPrograma()
    {
        Juego.Iniciar();
        // Menu Up from Jugar wraps to Salir.
        Partida.Jugar("1", "1, Menu Up", "1, Submit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void LosTextosCarganYDemoAMuestraSuZona()
    {
        Partida.EnDemoA();
        var gm = GameMaster.instancia;
        // Fixed counts of the loaded lists: 2 zones, 9 dialogues, 27 names and 36 abilities.
        Assert.Equal(2, gm.zonas.lista.Count);
        Assert.Equal(new[] { "Jugar", "Salir" }, gm.menus.lista.ConvertAll(m => m.textoDelMenu));
        Assert.Equal(9, gm.dialogos.lista.Count);
        Assert.Equal(27, gm.nombres.lista.Count);
        Assert.Equal(36, gm.habilidades.lista.Count);
        Assert.NotEmpty(gm.tutoriales.lista[0].textoDelTutorial);
        Assert.Equal("Demo A", Partida.Componente<Transicion>("Transicion").lugar.GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void ElBarquitoCruzaYVuelveASuInicio()
    {
        Juego.Iniciar();
        var barco = GameObject.Find("Barquito").transform;
        Partida.Jugar("60");
        // At x ≈ 10.5 after 60 frames; after 950 more it has passed its destination and is back
        // above 10.
        Assert.Equal(10.5f, barco.position.x, 1);
        Partida.Jugar("950");
        Assert.True(barco.position.x > 10, "volvió al inicio tras pasar el destino");
    }
}
