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

    public static GameObject Licarion => GameObject.Find("Licarion");

    public static T Componente<T>(string objeto) => GameObject.Find(objeto).GetComponent<T>();

    public static T Campo<T>(object o, string campo) => (T)Escenas.Leer(o, campo);

    public static string Estado(string objeto) => GameObject.Find(objeto).GetComponent<Animator>().GetCurrentStateName();

    /// <summary>Lleva a Licarion junto a lo que se prueba, en el suelo, como si hubiera caminado hasta allí.</summary>
    public static void Colocar(float x)
    {
        Licarion.transform.position = new Vector3(x, 0.9f, 0);
        Juego.Ejecutar("2");
    }
}
