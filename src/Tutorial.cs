/*
 * A trigger zone for tutorials. When the Player enters, the button appears and reading is allowed.
 * Pressing E or gM.up opens the canvas panel with entry mensajeID's text and image imagenID. When
 * the Player leaves, the button is hidden and the panel is closed, but only if this zone opened
 * it.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public GameObject boton;
    public int mensajeID;

    public int imagenID;

    bool puedeLeer;
    bool leyo;

    GameMaster gM;
    CanvasController canvas;
    private void Start()
    {
        canvas = GameObject.Find("CanvasController").GetComponent<CanvasController>();
        gM = GameObject.Find("Game Master").GetComponent<GameMaster>();

        boton.SetActive(false);
        puedeLeer = false;
        leyo = false;
    }

    private void Update()
    {
        if (puedeLeer)
        {
            //el jugador decide si ver el texto o no
            if(Input.GetKeyDown(KeyCode.E) || gM.up)
            {
                // Pressing again while still inside reopens the panel; leyo simply stays true.
                canvas.ShowPanel(imagenID, gM.tutoriales.lista[mensajeID].textoDelTutorial, false);
                boton.SetActive(false);
                leyo = true;
            }
        }


    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            boton.SetActive(true);
            puedeLeer = true;
        }
    }


    //limpieza de variables
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            boton.SetActive(false);

            // The leyo check keeps this zone from closing a panel it never opened, such as one
            // opened by another trigger.
            if (leyo)
            {
                canvas.ClosePanel();
                leyo = false;
            }

            puedeLeer = false;
        }
    }

}
