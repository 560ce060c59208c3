// Ayudas de las pruebas: arrancan el juego del ejemplo y lo juegan con líneas de entrada.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Partida
{
    /// <summary>Arranca en el menú y pulsa Jugar, como un jugador, hasta llegar a "Demo A".</summary>
    public static void EnDemoA(int altura = 1080, string mando = null)
    {
        Juego.Iniciar(altura, mando);
        Juego.Ejecutar("1");
        Juego.Ejecutar("1, Submit");
        Juego.Ejecutar("100");
        Assert.Equal("Demo A", SceneManager.GetActiveScene().name);
    }

    public static void Jugar(params string[] lineas)
    {
        foreach (var linea in lineas) Juego.Ejecutar(linea);
    }

    /// <summary>Juega fotograma a fotograma (con la entrada dada) hasta que se cumple la condición.</summary>
    public static void Hasta(System.Func<bool> condicion, string entrada = "", int maximo = 900)
    {
        for (int i = 0; !condicion(); i++)
        {
            Assert.True(i < maximo, "no llegó a cumplirse en " + maximo + " fotogramas");
            Juego.Ejecutar("1" + (entrada == "" ? "" : ", " + entrada));
        }
    }

    public static GameObject Licarion => GameObject.Find("Licarion");
    public static Player Jugador => Licarion.GetComponent<Player>();
    public static Estadisticas Datos => Licarion.GetComponent<Estadisticas>();
    public static Characters Personaje(string nombre) => GameObject.Find(nombre).GetComponent<Characters>();
    public static int Vida(string nombre) => Campo<int>(Personaje(nombre), "vidaActual");
    public static int Cuantos<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().Length;

    public static T Componente<T>(string objeto) => GameObject.Find(objeto).GetComponent<T>();

    /// <summary>Un componente del objeto que el campo dado de CanvasController señala.</summary>
    public static T DelHud<T>(string campo) => Campo<GameObject>(Componente<CanvasController>("CanvasController"), campo).GetComponent<T>();

    public static T Campo<T>(object o, string campo) => (T)Escenas.Leer(o, campo);

    public static string Estado(string objeto) => GameObject.Find(objeto).GetComponent<Animator>().GetCurrentStateName();

    /// <summary>Lleva a Licarion junto a lo que se prueba, en el suelo, como si hubiera caminado hasta allí.</summary>
    public static void Colocar(float x, float y = 0.9f)
    {
        Licarion.transform.position = new Vector3(x, y, 0);
        Licarion.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Licarion.transform.localScale = Vector3.one;
        Juego.Ejecutar("2");
    }
}
