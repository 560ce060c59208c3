/*
 * Controls a thrown spear that damages enemies. Start takes the player's facing, attaches the
 * spear to OrigenLanza and picks the damage from favorAtenea. Avanzar detaches it and launches it,
 * and only after that do its triggers count.
 */
using UnityEngine;

public class LanzaAtenea : MonoBehaviour
{
    [SerializeField]
    private int daño;
    [SerializeField]
    private int dañoMejorado;
    [SerializeField]
    private float velocidad;
    private bool destruible;
    private Rigidbody2D rb2d;
    private Player player;
    private GodsFavors gods;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        gods = GameObject.FindGameObjectWithTag("Player").GetComponent<GodsFavors>();

        rb2d = GetComponent<Rigidbody2D>();

        // Copying the player's x scale, 1 or -1, makes the spear face the same way as the player.
        transform.localScale = new Vector3(player.transform.localScale.x, 1, 1);
        transform.parent = GameObject.Find("OrigenLanza").transform;
        // A favorAtenea of 2 or more switches to dañoMejorado.
        if(gods.favorAtenea > 1)
        {
            daño = dañoMejorado;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Until Avanzar sets destruible, every collision is ignored, so the spear cannot hit
        // anything while it is still held.
        if (!destruible) return;

        if (collision.gameObject.tag == "Ground")
        {
            Destruir();
        }
        if (collision.gameObject.tag == "Enemy")
        {
            Characters character = collision.GetComponent<Characters>();

            character.ActualizarVida(daño);

            // Only an enemy that is still in its initial state is provoked, so hitting an enemy
            // that is already engaged does not reset its behaviour.
            if (character.estado == character.estadoInicial)
            {
                character.Provocar();
            }

            // Below favor 2 the spear breaks on its first enemy. From favor 2 up it keeps flying
            // through enemies.
            if(gods.favorAtenea < 2)
            {
                Destruir();
            }
        }
    }

    void Avanzar()
    {
        transform.parent = null;
        // The player's current x scale sets the direction, so the launch follows the way the
        // player faces at that moment.
        rb2d.velocity = new Vector3(velocidad * player.transform.localScale.x, 0, 0);
        destruible = true;
    }

    void Destruir()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// The spear is destroyed as soon as no camera renders it, so spears that fly off screen do not
    /// pile up.
    /// </summary>
    void OnBecameInvisible()
    {
        Destroy(this.gameObject);
    }
}
