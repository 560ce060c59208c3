/*
 * Reads horizontal and jump input for the player, drives Rigidbody2D velocity, flips facing
 * through the sign of localScale.x, and applies knockback. Update buffers each jump press for 0.2
 * s and tracks ground contact and coyote time, while SaltoInicial, called from elsewhere every
 * frame, consumes a buffered press and keeps upward speed while the button is held. saltosTotales
 * allows one jump until a landing with reiniciarSaltos set resets it.
 */
using UnityEngine;
using System.Collections.Generic;
public class Control : MonoBehaviour
{
    [Header("Variables del salto")]
    [Range(1, 10)]
    [SerializeField] float poderDeSalto;
    [Range(0f, 1f)]
    [SerializeField] float tiempoTotalDeSalto;

    [Range(0, 0.3f)] 
    [SerializeField] private float coyoteTimeTotal = 0.1f;

    [Header("Variables del rebote")]
    [SerializeField] Vector2 velocidadRebote;

    [Header("Particulas")]
    [SerializeField] GameObject ps_effectoDePolvo;
    [SerializeField] Transform zonaDelEffecto;

    [Header("Sonido de caida")]
    [SerializeField] protected Sonido stompSound;

    [HideInInspector] public bool puedeSaltar;

    private bool saltar;
    private bool estaSaltando;
    private float tiempoRestanteDeSalto;
    private int saltosTotales;
    private int saltosUsados;
    private bool reiniciarSaltos;
    private float coyoteTimeRestante;
    /// <summary>
    /// Each press enqueues one entry and schedules QuitJump 0.2 s later, so a press made just
    /// before landing can still start a jump.
    /// </summary>
    private Queue<string> jumpBuffer;
    //----------refer;--------
    Rigidbody2D rb2d;
    Player player;

    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        player = GetComponent<Player>();
        jumpBuffer = new Queue<string>();
    }

    void Update()
    {
        //Tracker-de-salto
        saltar = Input.GetButtonDown("Jump") && !player.enCinematica;

        if(saltar)
        {
            jumpBuffer.Enqueue("jump");
            Invoke("QuitJump", 0.2f);            
        }

        // While grounded the coyote timer is reset and jumping allowed; the early return skips the
        // airborne timing below.
        if (player.detectaSuelo)
        {
            // reiniciarSaltos is set only after coyote time runs out in the air or by FixJumps, so
            // the jump count is reset once per landing; dust and the stomp sound play only when
            // landing from the Caida state.
            if (reiniciarSaltos)
            {
                if (player.nuevoEstado == Player.PlayerState.Caida)
                {
                    Instantiate(ps_effectoDePolvo, zonaDelEffecto.transform.position, Quaternion.identity);
                    SoundManager.CrearSonido(stompSound, transform.position, false);
                }

                saltosTotales = 0;
                reiniciarSaltos = false;
            }

            coyoteTimeRestante = 0;
            puedeSaltar = true;
            return;
        }

        // With coyoteTimeTotal 0.1, walking off a ledge leaves puedeSaltar true for about 0.1 s
        // before jumping is refused.
        coyoteTimeRestante += Time.deltaTime;
        
        if (coyoteTimeRestante > coyoteTimeTotal)
        {
            puedeSaltar = false;
            reiniciarSaltos = true;
        }
    }

    public void Movimiento(bool puedeMover, bool puedeRotar)
    {
        var movimiento = Input.GetAxis("Horizontal");

        if (puedeMover)
        {
            rb2d.velocity = new Vector2(movimiento * player.velocidad, rb2d.velocity.y);
        }
        
        // Facing flips only while velocidad is positive; the 0.1 threshold ignores small axis
        // values while the input eases back to zero.
        if (puedeRotar && player.velocidad > 0)
        {
            if (movimiento > 0.1f)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }   
            else if (movimiento < -0.1f)
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }
    }
    
    public void Rebote(Vector3 jugador, Vector3 hit)
    {
        Vector2 ganacia = new Vector2 (velocidadRebote.x, velocidadRebote.y);
        Vector2 perdida = new Vector2 (-velocidadRebote.x, velocidadRebote.y);
        
        // Velocity is cleared first so the impulse replaces current motion instead of adding to
        // it. When the player is right of the hit point the push goes toward +x while the sprite
        // faces left, toward the hit; equal x gives no impulse but still stops the body.
        rb2d.velocity = new Vector2(0, 0);
        if(jugador.x > hit.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            rb2d.AddForce (ganacia, ForceMode2D.Impulse);
        }
        else if(jugador.x < hit.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            rb2d.AddForce(perdida, ForceMode2D.Impulse);
        }
    }

    public void SaltoInicial()
    {
        // saltosTotales below 1 allows a single jump per ground contact until landing resets it.
        if(puedeSaltar && saltosTotales < 1)
        {
            if(jumpBuffer.Count > 0 && jumpBuffer.Peek() == "jump")
            {
                saltosTotales += 1;
                // saltosUsados counts presses consumed here, so their pending QuitJump calls skip
                // instead of removing a newer press.
                jumpBuffer.Dequeue(); saltosUsados += 1;
                
                // If puedeSaltar is still true 0.12 s later, reiniciarSaltos is set so the next
                // grounded frame resets the jump count.
                Invoke("FixJumps", 0.12f);
                
                estaSaltando = true;
                tiempoRestanteDeSalto = tiempoTotalDeSalto;
            }
        }

        // Holding the button keeps vertical speed at poderDeSalto until tiempoTotalDeSalto runs
        // out; with 0.3 s at 60 frames per second that is about 18 frames. Releasing ends the
        // boost early.
        if (Input.GetButton("Jump") && estaSaltando)
        {
            if (tiempoRestanteDeSalto > 0)
            {   
                rb2d.velocity = new Vector2(rb2d.velocity.x, poderDeSalto);
                tiempoRestanteDeSalto -= Time.deltaTime;
            }
            else
            {
                estaSaltando = false;
            }
        }

        if (Input.GetButtonUp("Jump"))
        {
            estaSaltando = false;
        }
    }

    void FixJumps()
    {
        if(puedeSaltar)
        {
            reiniciarSaltos = true;
        }
    }

    protected void QuitJump()
    {
        // Este aviso era de un salto ya usado: el que queda en la cola es más nuevo.
        if(saltosUsados > 0) { saltosUsados -= 1; return; }
        if(jumpBuffer.Count > 0)
        {
            jumpBuffer.Dequeue();
        }
    }
}
