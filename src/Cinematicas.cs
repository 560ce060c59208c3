/*
 * Runs scripted dialogue scenes between the player and a villager when the player stands inside
 * this trigger. Entering the trigger shows the key icon and sets puedeHablar. Update then starts
 * the coroutine whose method name equals tituloDeCinematica, either on the interact input or at
 * once when the scene is not interactuable. Each coroutine freezes both actors through
 * enCinematica and clears repetir so it is not restarted. Each line of dialogue waits for the
 * speaker to finish, then a short pause, then a Jump press. Cinematica_1 also tracks whether the
 * quest was accepted, and it compares GameMaster.contador against 9 to choose its branch.
 */
using Cinemachine;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Cinematicas : MonoBehaviour
{

    //a qué actores de la escena les afecta esta cinemática
    [SerializeField] private GameObject[] actores;
    //icono de la tecla E que aparece encima de la cabeza del player
    [SerializeField] private GameObject icono;
    //título de la cinemática a realizar
    [SerializeField] private string tituloDeCinematica;
    //la cinemática se acciona pulsando E mientras el player esté tocando el collider
    [SerializeField] private bool interactuable;

    private bool accion; //la tecla E ha sido pulsada?
    private bool repetir; //la cinemática puede volver a iniciarse?
    private bool puedeHablar; //player está tocando el collider?
    private bool aceptaMision;

    private GameMaster gm;

    private void Start()
    {
        icono.SetActive(false);
        repetir = true;
        aceptaMision = false;
        gm = GameObject.Find("Game Master").GetComponent<GameMaster>();
    }

    private void Update()
    {

        // While the player is outside the trigger, no input is read and no scene can start.
        if (!puedeHablar) return;

        //interactuar con la tecla o el mando?
        accion = interactuable ? Input.GetKeyDown(KeyCode.E) || gm.up : true;
        
        // repetir is what prevents a restart every frame while the player stays inside the trigger
        // and the condition keeps holding.
        if (accion && repetir)
        {
            icono.SetActive(false);
            // StartCoroutine with a string only finds IEnumerator methods on this component, so
            // tituloDeCinematica must read exactly "Cinematica_0" or "Cinematica_1". The coroutine
            // runs up to its first yield in this same call, so repetir is already false by the
            // next frame.
            StartCoroutine(tituloDeCinematica);
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {

        if (collision.gameObject.tag == "Player")
        {
            icono.SetActive(true);
            puedeHablar = true;
        }

    }

    private void OnTriggerExit2D(Collider2D collision)
    {

        if (collision.gameObject.tag == "Player")
        {
            icono.SetActive(false);
            puedeHablar = false;
        }

    }

    private IEnumerator Cinematica_0()
    {

        // Nothing in this coroutine sets repetir back to true, so this scene plays only once per
        // load of the component.
        repetir = false;

        Player jugador = actores[0].GetComponent<Player>();
        Characters aldeano = actores[1].GetComponent<Characters>();

        jugador.enCinematica = true;
        aldeano.enCinematica = true;

        // A negative x scale makes the villager face left, the direction it is about to walk.
        aldeano.transform.localScale = new Vector3(-1, 1, 1);

        // The target x lies 2 units short of the player. For example, with the villager at x 10
        // and the player at x 4 on the same height, the distance is 6, minus 2 gives 4, and the
        // villager stops at x 6.
        float distancia = Vector3.Distance(aldeano.transform.position, jugador.transform.position) - 2.0f;
        Vector3 destino1 = new Vector3(aldeano.transform.position.x - distancia,
                                       aldeano.transform.position.y,
                                       aldeano.transform.position.z);

        aldeano.mover = Characters.Mover.Izquierda;

        // The move only ends once the villager reaches or passes destino1.x. This assumes the
        // player stands to the villager's left, or the walk left would never reach it.
        yield return new WaitUntil(() => { return aldeano.transform.position.x <= destino1.x; });

        aldeano.mover = Characters.Mover.Ninguno;

        // The same pattern repeats for every line: wait until the text has finished (hablando
        // false), pause 0.2 s so the press that ended the typing is not counted again, then wait
        // for a fresh Jump press.
        aldeano.Hablar(0);

        yield return new WaitUntil(() => { return !aldeano.hablando; });
        yield return new WaitForSeconds(0.2f);
        yield return new WaitUntil(() => { return Input.GetButtonDown("Jump"); });

        aldeano.NoHablar();
        yield return new WaitForSeconds(0.2f);

        jugador.Hablar(1);

        yield return new WaitUntil(() => { return !jugador.hablando; });
        yield return new WaitForSeconds(0.2f);
        yield return new WaitUntil(() => { return Input.GetButtonDown("Jump"); });

        jugador.NoHablar();
        yield return new WaitForSeconds(0.2f);

        aldeano.Hablar(2);

        yield return new WaitUntil(() => { return !aldeano.hablando; });
        yield return new WaitForSeconds(0.2f);
        yield return new WaitUntil(() => { return Input.GetButtonDown("Jump"); });

        // The villager speaks two lines in a row here, so NoHablar is not called between them.
        aldeano.Hablar(3);

        yield return new WaitUntil(() => { return !aldeano.hablando; });
        yield return new WaitForSeconds(0.2f);
        yield return new WaitUntil(() => { return Input.GetButtonDown("Jump"); });

        aldeano.NoHablar();
        yield return new WaitForSeconds(0.2f);
        jugador.Hablar(4);

        yield return new WaitUntil(() => { return !jugador.hablando; });
        yield return new WaitForSeconds(0.2f);
        yield return new WaitUntil(() => { return Input.GetButtonDown("Jump"); });

        jugador.NoHablar();

        // Both actors are released only after the last line has been dismissed.
        jugador.enCinematica = false;
        aldeano.enCinematica = false;

    }

    private IEnumerator Cinematica_1()
    {

        repetir = false;

        Player jugador = actores[0].GetComponent<Player>();
        Characters aldeano = actores[1].GetComponent<Characters>();

        jugador.enCinematica = true;
        aldeano.enCinematica = true;

        // The villager is turned to face the player. When both have the same x, the current facing
        // is kept.
        if (jugador.transform.position.x > aldeano.transform.position.x)
        {
            aldeano.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (jugador.transform.position.x < aldeano.transform.position.x)
        {
            aldeano.transform.localScale = new Vector3(-1, 1, 1);
        }

        // This branch runs when the quest is already accepted and contador is still below 9, and
        // it plays a single line.
        if (aceptaMision && gm.contador < 9)
        {

            aldeano.Hablar(8);

            yield return new WaitUntil(() => { return !aldeano.hablando; });
            yield return new WaitForSeconds(0.2f);
            yield return new WaitUntil(() => { return Input.GetButtonDown("Jump"); });

            aldeano.NoHablar();

        }
        else if (gm.contador < 9)
        {
            // This branch runs the first time, before the quest is accepted. It plays the full
            // introduction and sets aceptaMision at the end, so the next visit takes the short
            // branch.
            aldeano.Hablar(0);

            yield return new WaitUntil(() => { return !aldeano.hablando; });
            yield return new WaitForSeconds(0.2f);
            yield return new WaitUntil(() => { return Input.GetButtonDown("Jump"); });

            aldeano.NoHablar();
            yield return new WaitForSeconds(0.2f);

            jugador.Hablar(1);

            yield return new WaitUntil(() => { return !jugador.hablando; });
            yield return new WaitForSeconds(0.2f);
            yield return new WaitUntil(() => { return Input.GetButtonDown("Jump"); });

            jugador.NoHablar();
            yield return new WaitForSeconds(0.2f);

            aldeano.Hablar(2);

            yield return new WaitUntil(() => { return !aldeano.hablando; });
            yield return new WaitForSeconds(0.2f);
            yield return new WaitUntil(() => { return Input.GetButtonDown("Jump"); });

            aldeano.Hablar(3);

            yield return new WaitUntil(() => { return !aldeano.hablando; });
            yield return new WaitForSeconds(0.2f);
            yield return new WaitUntil(() => { return Input.GetButtonDown("Jump"); });

            aldeano.NoHablar();
            yield return new WaitForSeconds(0.2f);
            jugador.Hablar(4);

            yield return new WaitUntil(() => { return !jugador.hablando; });
            yield return new WaitForSeconds(0.2f);
            yield return new WaitUntil(() => { return Input.GetButtonDown("Jump"); });

            jugador.NoHablar();

            aceptaMision = true;

        } else
        {

            // Once contador reaches 9, this closing conversation plays and the game returns to the
            // first scene.
            jugador.Hablar(5);

            yield return new WaitUntil(() => { return !jugador.hablando; });
            yield return new WaitForSeconds(0.2f);
            yield return new WaitUntil(() => { return Input.GetButtonDown("Jump"); });

            jugador.NoHablar();
            yield return new WaitForSeconds(0.2f);

            aldeano.Hablar(6);

            yield return new WaitUntil(() => { return !aldeano.hablando; });
            yield return new WaitForSeconds(0.2f);
            yield return new WaitUntil(() => { return Input.GetButtonDown("Jump"); });

            aldeano.NoHablar();

            aldeano.Hablar(7);

            yield return new WaitUntil(() => { return !aldeano.hablando; });
            yield return new WaitForSeconds(0.2f);
            yield return new WaitUntil(() => { return Input.GetButtonDown("Jump"); });

            aldeano.NoHablar();

            // The persistent GameMaster is destroyed before reloading. Unity treats a destroyed
            // object as null, so a GameMaster created afterwards passes the singleton check in
            // Awake.
            Destroy(gm.gameObject);

            // LoadScene takes effect at the end of the frame, so the lines below still run on this
            // object before it is unloaded.
            SceneManager.LoadScene(0);

        }

        jugador.enCinematica = false;
        aldeano.enCinematica = false;

        // Clearing repetir lets this scene start again on the next interaction, so its branches
        // can replay.
        repetir = true;

    }

}
