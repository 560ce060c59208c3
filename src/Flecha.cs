/*
 * Moves an arrow horizontally and resolves its hits. An enemy arrow takes its direction from its
 * own x scale, and a player arrow from the player's x scale. The arrow hurts enemies or the player
 * depending on enemiga.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Flecha : MonoBehaviour
{

    [SerializeField]
    private int dañoDeFlecha;
    [SerializeField]
    private float velocidad;
    /// <summary>
    /// clavar becomes true after 0.1 s. A ground hit before that removes the arrow at once, and a
    /// later hit stops it and keeps it for 2 s.
    /// </summary>
    private bool clavar;
    [SerializeField] private bool enemiga;

    private Rigidbody2D rb2d;

    private Player player;

    // Start is called before the first frame update
    void Start()
    {
        if (enemiga)
        {

            rb2d = GetComponent<Rigidbody2D>();

            rb2d.velocity = new Vector3(velocidad * transform.localScale.x, 0, 0);

            clavar = false;

            StartCoroutine(Clavar());

        } else
        {

            player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();

            rb2d = GetComponent<Rigidbody2D>();

            // For example, with velocidad 8 and the player's x scale at -1, the velocity is -8 and
            // the arrow flies left.
            rb2d.velocity = new Vector3(velocidad * player.transform.localScale.x, 0, 0);

            if (player.transform.localScale.x < 0)
            {
                //cambiar volteo si es que el jugador está mirando a la derecha
                transform.localScale = new Vector3(-1, 1, 1);
            }

            clavar = false;

            StartCoroutine(Clavar());

        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {

        if (collision.gameObject.tag == "Ground")
        {
            if (clavar)
            {
                StartCoroutine(Destruir());
            }
            else
            {
                Destroy(gameObject);
            }
        }

        if (collision.gameObject.tag == "Enemy" && !enemiga)
        {

            Characters personaje = collision.GetComponent<Characters>();

            personaje.ActualizarVida(dañoDeFlecha);
            
            // The damage is applied first, and provocation only happens while the enemy is still
            // in its initial state, so an enemy already provoked is not provoked again.
            if (personaje.estado == personaje.estadoInicial)
            {
                personaje.Provocar();
            }
            
            Destroy(gameObject);

        }

        if (collision.gameObject.tag == "Player" && enemiga)
        {

            // The hit passes both the player's and the arrow's positions along with the damage.
            collision.GetComponent<Estadisticas>().TakeDamage(dañoDeFlecha, false, false, collision.transform.position, transform.position);
            Destroy(gameObject);

        }

    }

    /// <summary>
    /// OnBecameInvisible fires once no camera renders the arrow, so arrows that leave view are
    /// removed.
    /// </summary>
    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }

    private IEnumerator Destruir()
    {
        rb2d.velocity = new Vector3(0, 0, 0);
        yield return new WaitForSeconds(2);
        Destroy(this.gameObject);
    }

    private IEnumerator Clavar()
    {
        yield return new WaitForSeconds(.1f);
        clavar = true;
    }

}
