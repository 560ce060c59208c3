/*
 * Extends Characters with ground detection, buffered jump input and coyote time, all updated each
 * frame in Update unless a cinematic is playing. Movimiento, InvertirSprite and SaltoInicial are
 * not called in this class, so a derived class decides when they run. SaltoInicial reads the
 * puedeSaltar, inputBuffer and saltosTotales values that Update maintains.
 */
using System.Collections.Generic;
using UnityEngine;

public class BasicCharacterController2D : Characters
{
    [Header("Acciones")]
    public bool detectaSuelo2;
    public bool puedeSaltar;
    protected bool saltar;

    [SerializeField]
    protected Vector2 radioDePies2 = new Vector2(0.55f, 0.7f);
    [Header("Deteccion de suelo")]
    [SerializeField]
    protected Transform pies2;
    [SerializeField]
    protected LayerMask capaDeSuelo2;

    /// <summary>
    /// Seconds spent off the ground since the last grounded frame. It is reset to 0 on every
    /// grounded frame.
    /// </summary>
    private float coyoteTimeRestante;
    [SerializeField, Range(0f, 0.3f)]
    private float coyoteTimeTotal = 0.1f;

    [Header("Salto")]
    [SerializeField, Range(1f, 10f)]
    private float poderDeSalto;
    [SerializeField, Range(0f, 1f)]
    private float tiempoTotalDeSalto;
    private bool estaSaltando;
    private float tiempoRestanteDeSalto;

    /// <summary>
    /// Counts jumps since the last reset. SaltoInicial allows a jump only while this is 0.
    /// </summary>
    private int saltosTotales;
    private bool reiniciarSaltos;

    protected Queue<string> inputBuffer;
    protected Queue<string> moveBuffer;

    /// <summary>
    /// Calls the base Start first, then creates the queues, which must exist before Update enqueues
    /// into them.
    /// </summary>
    protected new void Start()
    {
        base.Start();
        inputBuffer = new Queue<string>();
        moveBuffer = new Queue<string>();
    }

    protected new void Update()
    {
        base.Update();
        if (enCinematica) return;

        // Deteccion del suelo
        detectaSuelo2 = Physics2D.OverlapBox(pies2.position, radioDePies2, 0, capaDeSuelo2);

        // Deteccion de acciones
        saltar = Input.GetButtonDown("Jump");
        
        // Jump
        if (saltar)
        {
            // Each press queues one "jump" and schedules one removal 0.2 s later, so a press made
            // up to 0.2 s before landing still triggers a jump.
            inputBuffer.Enqueue("jump");
            Invoke("QuitAction", 0.2f);
        }

        #region Logica de Coyote Time
        // Example at 60 fps: after walking off a ledge the timer gains about 0.0167 per frame, so
        // it passes the 0.1 default on the seventh frame (about 0.117 s). Until then a jump is
        // still allowed.
        if (detectaSuelo2)
        {
            if(reiniciarSaltos)
            {
                saltosTotales = 0;
                reiniciarSaltos = false;
            }
            coyoteTimeRestante = 0f;
            puedeSaltar = true;
        }
        else
        {
            coyoteTimeRestante += Time.deltaTime;
            if (coyoteTimeRestante > coyoteTimeTotal)
            {
                puedeSaltar = false;
                // Flags the counter to reset on the next grounded frame rather than now, so no
                // second jump is possible while airborne.
                reiniciarSaltos = true;
            }
        } 
        #endregion
    }

    /// <summary>
    /// Keeps the vertical velocity and replaces the horizontal one. Axis values between -0.1 and
    /// 0.1 leave the facing unchanged.
    /// </summary>
    protected void Movimiento()
    {
        float axisX = Input.GetAxis("Horizontal");
        rb2d.velocity = new Vector2(axisX * velocidad, rb2d.velocity.y);
        // Para invertir el sprite
        if (axisX > 0.1f)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
        else if (axisX < -0.1f)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    /// <summary>
    /// Changes facing exactly as Movimiento does, but without touching velocity.
    /// </summary>
    protected void InvertirSprite()
    {
        float axisX = Input.GetAxis("Horizontal");
        // Para invertir el sprite
        if (axisX > 0.1f)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
        else if (axisX < -0.1f)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    /// <summary>
    /// A jump starts only when all of these hold: the character is grounded or within coyote time,
    /// no jump has been used, and the oldest buffered entry is "jump". The jump then goes up for as
    /// long as the button is held, up to tiempoTotalDeSalto.
    /// </summary>
    protected void SaltoInicial()
    {
        // Logica de Jump Buffer
        if (puedeSaltar && saltosTotales < 1 && inputBuffer.Count > 0 && inputBuffer.Peek() == "jump")
        {
            saltosTotales += 1;
            inputBuffer.Dequeue();
            // If puedeSaltar is still true after 0.12 s, for example because the jump never left
            // the ground, the counter is flagged to reset, so the jump can be tried again.
            Invoke("FixJumps", 0.12f);
            estaSaltando = true;

            // Logica de tiempo de salto
            tiempoRestanteDeSalto = tiempoTotalDeSalto;
        }

        // Si se esta manteniendo apretado el boton jump, suma tiempo de salto
        if(Input.GetButton("Jump") && estaSaltando)
        {
            // Example: with tiempoTotalDeSalto at 0.2 and 60 fps, upward velocity is forced for
            // about 12 frames. Releasing the button earlier ends the jump sooner, giving a lower
            // jump.
            if(tiempoRestanteDeSalto > 0)
            {
                rb2d.velocity = new Vector2(rb2d.velocity.x, poderDeSalto);
                tiempoRestanteDeSalto -= Time.deltaTime;
            }
            else
            {
                estaSaltando = false;
            }
        }
        // Si se solto el boton jump, ya no se puede manterner para sumar tiempo de salto
        if (Input.GetButtonUp("Jump"))
        {
            estaSaltando = false;
        } 
    }

    /// <summary>
    /// Runs only through the Invoke in SaltoInicial.
    /// </summary>
    private void FixJumps()
    {
        if (puedeSaltar)
        {
            reiniciarSaltos = true;
        }
    }

    /// <summary>
    /// Removes the oldest entry, not the entry that scheduled this call. If that press was already
    /// used by a jump, this call removes the next entry, or nothing when the queue is empty.
    /// </summary>
    protected void QuitAction()
    {
        if(inputBuffer.Count > 0) inputBuffer.Dequeue();
    }
}
