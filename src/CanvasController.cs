/*
 * Updates the HUD every frame from the player's components. It shows the arrow count from
 * carcajActual and animates the stamina fill toward aguanteActual / aguanteMax. Start must find
 * objects tagged Player and one named Game Master. ShowPanel and ClosePanel play the info panel's
 * clips, and ShowPanel picks an icon for skills, keyboard keys or gamepad buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CanvasController : MonoBehaviour
{
    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private GameObject mensaje;
    [SerializeField]
    private GameObject iconoDeAccion;
    [SerializeField]
    private GameObject flechas;
    [SerializeField]
    private Image indicadorAguante;
    [SerializeField]
    private Image effecto;
    [SerializeField]
    private float velocidadDeAnimacion;
    [SerializeField]
    private bool reproducir = true;

    // Arreglos de sprites
    [SerializeField]
    private Sprite[] spritesDeBotones;
    [SerializeField]
    private Sprite[] spritesDeTeclas;
    [SerializeField]
    private Sprite[] spritesDeSkills;

    // Scripts
    private Player player;
    private Estadisticas estadisticas;
    private Ataques ataques;
    private GameMaster gm;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        estadisticas = GameObject.FindGameObjectWithTag("Player").GetComponent<Estadisticas>();
        ataques = GameObject.FindGameObjectWithTag("Player").GetComponent<Ataques>();
        gm = GameObject.Find("Game Master").GetComponent<GameMaster>();
    }

    // Update is called once per frame
    void Update()
    {
        // Actualizacion de numero de flechas
        flechas.GetComponent<TextMeshProUGUI>().text = ataques.carcajActual.ToString();

        // Actualizacion de indicador de magia
        float tempAguante = (estadisticas.aguanteActual / estadisticas.aguanteMax);
        // A negative stamina ratio is held at 0, so the fill never aims below empty.
        if(tempAguante < 0)
        {
            tempAguante = 0;
        }
        // The fill moves at most velocidadDeAnimacion per second. Example: at 0.5 per second,
        // going from 1 to 0.4 takes 1.2 s.
        indicadorAguante.fillAmount = Mathf.MoveTowards(indicadorAguante.fillAmount, tempAguante, velocidadDeAnimacion * Time.deltaTime);
        // The shield effect plays once each time the fill empties. reproducir blocks repeats until
        // the fill climbs back to 0.1.
        if(indicadorAguante.fillAmount <= 0 && reproducir)
        {
            reproducir = false;
            effecto.GetComponent<Animator>().Play("EfectoEscudo");
        }
        // The gap between 0 and 0.1 stops small wobbles near empty from replaying the effect.
        if (indicadorAguante.fillAmount >= 0.1)
        {
            reproducir = true;
        }
    }

    /// <summary>
    /// indice must be valid in whichever sprite array is chosen. A templo panel always uses the
    /// skill sprites.
    /// </summary>
    public void ShowPanel(int indice, string texto, bool templo)
    {
        panel.GetComponent<Animator>().Play("ShowPanelInfo");
        mensaje.GetComponent<TextMeshProUGUI>().text = texto;
        if (templo)
        {
            iconoDeAccion.GetComponent<SpriteRenderer>().sprite = spritesDeSkills[indice];
        }
        else
        {
            // Uses the same keyboard-or-gamepad test as BotonDeTutorial: either no joystick is
            // listed or the first name is empty.
            if (Input.GetJoystickNames().Length == 0 || Input.GetJoystickNames()[0] == "")
            {
                iconoDeAccion.GetComponent<SpriteRenderer>().sprite = spritesDeTeclas[indice];
            }
            else
            {
                iconoDeAccion.GetComponent<SpriteRenderer>().sprite = spritesDeBotones[indice];
            }
        }

    }

    public void ClosePanel()
    {
        panel.GetComponent<Animator>().Play("ClosePanelInfo");
    }
}
