/*
 * Shows the current zone's name. Start uses the active scene's build index to look up
 * gm.zonas.lista and writes nombreDeLaZona into the TextMeshProUGUI on lugar.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class Transicion : MonoBehaviour
{
    public GameObject lugar;
    GameMaster gm; 

    void Start()
    {
        gm = GameObject.Find("Game Master").GetComponent<GameMaster>();
         
        int scene = SceneManager.GetActiveScene().buildIndex;
        // The list needs an entry at each build index where this component is used.
        lugar.GetComponent<TextMeshProUGUI>().text = gm.zonas.lista[scene].nombreDeLaZona;
    }

    
    void Update()
    {
        
    }

    
}
