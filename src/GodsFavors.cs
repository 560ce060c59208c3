/*
 * Counts favor per god; GodEncounter raises a counter by name, and Atenea also sets current and
 * maximum magic to 3 through Estadisticas on the same object. Names other than Demeter and Atenea
 * change nothing.
 */
using UnityEngine;

public class GodsFavors : MonoBehaviour
{
    [Header("Nivel de poder de cada dios")]
    public int favorDemeter;
    public int favorAtenea;
    int favorHestia;
    int favorHermes = 4;
    int favorApolo;
    int favorAfrodita;
    int favorAres;
    int favorPoseidon;
    int favorArtemisa;
    int favorHefesto;
    int favorZeus;
    int favorHera;

    Estadisticas estadisticas;
    
    void Start()
    {    
        estadisticas = GetComponent<Estadisticas>();
    }

    public void GodEncounter(string godName)
    {
        switch (godName)
        {
            case "Demeter":
                favorDemeter++;
                break;

            case "Atenea":
                favorAtenea++;
                estadisticas.magiaActual = 3;
                estadisticas.magiaMax = 3;
                break;
        }
    }
}
