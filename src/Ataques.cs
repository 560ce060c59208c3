/*
 * Handles the player's two attacks: a melee hit that damages enemies inside a circle, and an arrow
 * shot spawned at an offset from the body. Both read Player.agachado to choose between standing
 * and crouching positions, so a Player component must sit on the same object and be fetched in
 * Start before either is called. The quiver count is lowered here and refilled by
 * CollisionManager.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class Ataques : MonoBehaviour
{
    [Header("Ataque Principal")]
    [SerializeField] int daño = 10;

    [SerializeField] float hitRadius;
    [SerializeField] Transform zonaDeImpacto;
    [SerializeField] Transform zonaDeImpacto_agachado;
    [SerializeField] LayerMask capaDeEnemigos;

    [Header("Disparo de flechas")]
    [SerializeField] public GameObject flecha;
    [SerializeField] float recti_x;
    [SerializeField] float recti_y;
    [SerializeField] float recti_y_agachado;

    [SerializeField] public float cadenciaDisparo;
    public int carcajActual=12;
    public int carcajMax=12; 

    [Header("Sonidos")]
    [SerializeField] Sonido[] sonidos; 

    Player player;

    void Start()
    {
       player = GetComponent<Player>();
    }

    public void Disparar()
    {
        // The crouch state picks the height offset, and the reverse variant mirrors x so the arrow
        // appears in front of a left-facing sprite. For example, with recti_x 0.5 at x 2 the arrow
        // spawns at 2.5 facing right and at 1.5 facing left.
        var aux_flecha = !player.agachado? transform.position + new Vector3(recti_x, recti_y, 0) : transform.position + new Vector3(recti_x,recti_y_agachado, 0);
        var aux_flecha_reverse = !player.agachado? transform.position + new Vector3(-recti_x, recti_y, 0) : transform.position + new Vector3(-recti_x,recti_y_agachado, 0);

        // Facing is read from the sign of localScale.x, which Control.Movimiento and
        // Control.Rebote set to 1 or -1.
        Vector3 nueva_flecha = transform.localScale.x > 0 ? aux_flecha : aux_flecha_reverse;

        Instantiate(flecha, nueva_flecha, Quaternion.identity);
        
        carcajActual -=1;
    }
    
    public void Ataque()
    {
        SoundManager.CrearSonido(sonidos[0], transform.position, true);
        
        var zona = player.agachado ? zonaDeImpacto_agachado : zonaDeImpacto;
        // Only colliders on capaDeEnemigos within hitRadius are returned; each one tagged Enemy
        // takes daño and starts its own camera shake, so hitting three enemies shakes three times.
        Collider2D[] hits = Physics2D.OverlapCircleAll(zona.position, hitRadius, capaDeEnemigos);
        foreach(Collider2D enemigo in hits)
        {
            if(enemigo.gameObject.tag == "Enemy")
            {
                enemigo.GetComponent<Characters>().ActualizarVida(daño);
                player.cmShake.Shake(player.intensidadAtaque, player.duracionAtaque);
            }
        }
    }
    /// <summary>
    /// Draws both hit circles in the editor while the object is selected, which requires both zone
    /// transforms to be assigned.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(zonaDeImpacto.position, hitRadius);
        Gizmos.DrawWireSphere(zonaDeImpacto_agachado.position, hitRadius);
    }

}
