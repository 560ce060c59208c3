/*
 * Runs the player character's state machine each frame. It reads buttons and axes, queues attack
 * and shot presses in a timed input buffer, and then runs the one case matching nuevoEstado,
 * playing Animator states by name and choosing the next state. The helper methods share the
 * buffer, the cached AnimatorStateInfo and the flags vieneDeCaer and nuevoMovimiento, and many end
 * by checking which Animator state has been reached, so the Animator's own transitions move combos
 * forward. Buffer entries leave when a state consumes them or when QuitAction or QuitarAccionCorta
 * drop them after a delay. Bow shots are gated by puedeDisparar, which the RecargarArco coroutine
 * sets again after each shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Characters.Start and Characters.Update are called first here, so the base behaviour runs even
/// for npc instances, which then return before any player logic.
/// </summary>
public class Player : Characters
{
    /// <summary>
    /// nuevoEstado selects the case that runs in Update each frame; Skills, Rezar and DejarDeRezar
    /// write it from outside, and the switch acts on the change in the next Update.
    /// </summary>
    [Header("Estados del jugador")]
    [ConditionalHide("npc", true, true)] public PlayerState nuevoEstado;
    /// <summary>
    /// The t-states follow a hit and are the windows in which a buffered press chains the next
    /// move; Leyendo and InDamage have no case in the Update switch, so no per-frame logic runs for
    /// them there.
    /// </summary>
    public enum PlayerState 
    {
        Quieto, 
        Corriendo, 
        Salto, 
        Caida, 
        Escudo, 
        Agachado,  
        Escudo_agachado, 
        PrimerAtaque, 
        t1, 
        SegundoAtaque, 
        t2, 
        TercerAtaque, 
        t3, 
        Ataque_aire, 
        t_aire, 
        Ataque_agachado, 
        t_agachado, 
        Disparo, 
        Disparo_aire, 
        Disparo_agachado, 
        Leyendo, 
        Rezando,
        Skill,
        InDamage
    }
    #region Acciones

    [Header("Acciones")]
    [HideInInspector] public bool agachado, interactua;
    /// <summary>
    /// usaArco is written inside the switch of one frame and consumed at the top of the next
    /// Update; nuevoMovimiento carries a movement press seen in t1 or t2 into the following frame,
    /// where it lets the player run out of the combo.
    /// </summary>
    private bool usaEscudo, usaArma, usaArco, movimiento, nuevoMovimiento;

    #endregion

    #region Luz Propia
    
    [Header("Luz Propia")]

    [SerializeField] private GameObject luzPropia;

    #endregion

    #region Componentes y otros
    
    /// <summary>
    /// puedeCubrir is ANDed into the shield button, so while it is false the shield input starts no
    /// state.
    /// </summary>
    [HideInInspector] public bool 
        shieldReady = true, 
        puedeCubrir = true;

    /// <summary>
    /// animatorState is a copy of layer 0's state info taken by GetAnim; it does not refresh on its
    /// own, so every method that reads it calls GetAnim first in the same frame.
    /// </summary>
    [Header("Componentes y otros")]
    private AnimatorStateInfo animatorState;

    /// <summary>
    /// puedeDisparar is cleared when a shot is queued and set again only by RecargarArco;
    /// recargando keeps the InDamage branch from starting a second reload while one is waiting.
    /// </summary>
    private bool puedeDisparar = true, recargando;
    
    /// <summary>
    /// How long an attack press stays buffered before QuitAction fires; it keeps the last value
    /// set, 0.75 s from Quieto or 0.2 s from Agachado.
    /// </summary>
    private float tiempoInputBuffer;

    /// <summary>
    /// Set when an air attack lands and turns into Attack3; while it is true, PrimerAtaque and
    /// SegundoAtaque hand over to t3 instead of t1 and t2, so the next buffered attack restarts at
    /// Attack1.
    /// </summary>
    private bool vieneDeCaer;

    // Este queue "inputBuffer" sirve para guardar acciones cuando el jugador esté atacando y no pueda
    // realizar las acciones. Lo que busco, es que cuando el juagador realice la animación de ataque y el input se quede
    // en el buffer, el jugador realizará la animación de ataque siguiente cuando esté en disponibilidad.

    [HideInInspector] public bool vivo = true;

    /// <summary>
    /// Holds action names as plain strings: attack, shot, move, shield, cover and noCover. States
    /// compare only the front entry, so an older entry blocks newer ones until it is consumed or a
    /// timer drops it.
    /// </summary>
    Queue<string> inputBuffer;

    Queue<string> moveBuffer;

    /// <summary>
    /// Both are fetched from the same GameObject in Start; an npc returns before that, so these and
    /// the buffers stay null and Update has to keep returning early for npc.
    /// </summary>
    Ataques ataques; Control control;
    
    #endregion

    /// <summary>
    /// The Player tag is set in Awake, so it is in place before Start methods run.
    /// </summary>
    private void Awake() 
    {
        gameObject.tag = "Player"; 
    }
    
    private void Start() 
    {
        base.Start(); vivo = true;
        
        if(npc == true) { return; }

        // Aquí dejo todas las fuentes de los scripts de los que les hago referencia.
        ataques = GetComponent<Ataques>(); control = GetComponent<Control>();

        // Aquí el buffer para los ataques.
        inputBuffer = new Queue<string>(); 
        // Aquí el buffer para el movimiento.
        moveBuffer = new Queue<string>();
    }

    /// <summary>
    /// Started when a shot animation finishes, or when a hit interrupts one. It waits
    /// ataques.cadenciaDisparo seconds and then allows the next shot. Example: with a cadence of
    /// 0.5, a shot ending at 3.0 s allows another at 3.5 s.
    /// </summary>
    private IEnumerator RecargarArco()
    {
        recargando = true;
        yield return new WaitForSeconds(ataques.cadenciaDisparo);
        puedeDisparar = true; recargando = false;
    }

    private void Update() 
    {
        base.Update(); // Update del jugador e IA en este caso.

        #region Pre-requisitos de funcionamiento

        if(npc == true) { return; }

        if(vivo == false) { return; }
        
        // During a cinematic the player is held in Idle with no horizontal speed and no input is
        // read, so nothing is buffered; nuevoEstado keeps whatever value it had.
        if(enCinematica == true) 
        {
            if(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle") == false)
            { animator.Play("Idle"); }

            rb2d.velocity = new Vector2(0f, rb2d.velocity.y);
            return;
        }

        # endregion
        
        # region Acciones e Inputs para alterar estados
        ////////////////// ACCIONES ///////////////////
        usaArma = Input.GetButtonDown("Fire 1");// Se hace uso de los ataques de arma -> cuerpo a cuerpo.
        usaEscudo = Input.GetButton("Fire 2") && puedeCubrir;// Aquí se "activa" el escudo.
        // Crouching needs the vertical axis at -0.9 or lower, so a half-pressed stick at -0.5 does
        // not crouch.
        agachado = Input.GetAxisRaw("Vertical") <= -0.9f;// Aquí se revisa si el "personaje" se agacha.
        movimiento = Axis.LeftStick.Left() || Axis.LeftStick.Right();// Aquí se detecta si el personaje se mueve.
        interactua = Input.GetKeyDown(KeyCode.E) || gm.up;// Aquí se inicia la interacción con otros gameobjects (hace uso de la propiedad del objeto).
        
        // Every attack press is queued, even in the middle of a state. QuitAction runs after
        // tiempoInputBuffer and removes whatever entry is at the front at that moment, which is
        // not always this one.
        if(usaArma == true) 
        { 
            inputBuffer.Enqueue("attack"); 
            Invoke("QuitAction", tiempoInputBuffer); 
        }

        // usaArco comes from the previous frame's switch. While the player is InDamage the shot is
        // not queued and usaArco stays set. The 0.2 s QuitAction drops the front entry if no state
        // has taken it by then.
        if(usaArco == true && nuevoEstado != PlayerState.InDamage) 
        { 
            // Aquí reviso si ya se realizó el disparo.
            puedeDisparar = false; usaArco = false;
            inputBuffer.Enqueue("shot"); 
            Invoke("QuitAction", 0.2f); 
        }

        // Si un golpe corta el disparo, el arco se recarga igual.
        if(nuevoEstado == PlayerState.InDamage && puedeDisparar == false && recargando == false) 
        { StartCoroutine(RecargarArco()); }
        
        // Actualizo los valores en el animator.
        animator.SetFloat("Speed Y", rb2d.velocity.y);
        animator.SetBool("Grounded", detectaSuelo);
        
        /////////////////// TAREAS ///////////////////

        // Es el switch de las posibles animaciones del jugador.
        switch (nuevoEstado) 
        {
            ///////////////////////////////////////////// TAREAS /////////////////////////////////////////////
            // Quieto / No realiza nada
            /////////////////////////////////////////////
            case PlayerState.Quieto:

                // Standing still gives attack presses the longest buffer, 0.75 s, so a press made
                // just before the player can act still starts Attack1.
                tiempoInputBuffer = 0.75f; StopAndRun();
                // This runs after StopAndRun, so any horizontal speed switches to Run even if
                // StopAndRun picked another state this frame.
                if(Mathf.Abs(rb2d.velocity.x) > 0) { animator.Play("Run"); nuevoEstado = PlayerState.Corriendo; }

            break;

            /////////////////////////////////////////////
            // Se realiza la animación de correr.
            /////////////////////////////////////////////
            case PlayerState.Corriendo:

                StopAndRun();
                // The extra state check keeps a state that StopAndRun chose this frame, such as
                // shield, crouch, attack or jump, from being replaced with Idle when speed is
                // zero.
                if(rb2d.velocity.x == 0 && nuevoEstado == PlayerState.Corriendo){ animator.Play("Idle"); nuevoEstado = PlayerState.Quieto; }

            break;

            /////////////////////////////////////////////
            // Se realiza la animación de salto.
            /////////////////////////////////////////////
            case PlayerState.Salto:

                // Read here so a shot can be queued in the air; an arrow must be left in
                // carcajActual and puedeDisparar must be true.
                usaArco = Input.GetButtonDown("Fire 3") && ataques.carcajActual > 0 && puedeDisparar;

                control.Movimiento(true, true); control.SaltoInicial();

                // Paso del Salto a la Caída.
                if (rb2d.velocity.y < 0) { animator.Play("Falling"); nuevoEstado = PlayerState.Caida; } 

                // The buffer check below runs after this, so a buffered attack or shot in the same
                // frame wins over the shield.
                if(usaEscudo == true) 
                { 
                    SoundManager.CrearSonido(audioClips[1], transform.position, false);
                    animator.Play("Shield"); nuevoEstado = PlayerState.Escudo; 
                }
                
                /////////////// Parte del buffer ///////////////
                // Esto lo hago con todos los estados siguientes (excepto el flujo de STOP y RUN).
                if(inputBuffer.Count > 0)
                {
                    if(inputBuffer.Peek() == "attack") 
                    { inputBuffer.Dequeue(); animator.Play("Ataque Aire 3"); nuevoEstado = PlayerState.Ataque_aire; }

                    else if(inputBuffer.Peek() == "shot") 
                    { inputBuffer.Dequeue(); animator.Play("AirShot"); nuevoEstado = PlayerState.Disparo_aire; }
                }
                ////////////////////////////////////////////////

            break;

            /////////////////////////////////////////////
            // Se realiza la animación de caída.
            /////////////////////////////////////////////
            case PlayerState.Caida:

                usaArco = Input.GetButtonDown("Fire 3") && ataques.carcajActual > 0 && puedeDisparar;

                control.Movimiento(true, true);

                // The fall ends when control.puedeSaltar turns true; horizontal speed in that
                // frame decides between Run and Idle.
                if(control.puedeSaltar)
                {
                    // Paso de la Caída al Corrido.
                    if(Mathf.Abs(rb2d.velocity.x) > 0) { animator.Play("Run"); nuevoEstado = PlayerState.Corriendo; }
                    // Paso de la Caída al Stop.
                    else { animator.Play("Idle"); nuevoEstado = PlayerState.Quieto; }
                }

                if(usaEscudo == true) 
                { 
                    SoundManager.CrearSonido(audioClips[1], transform.position, false);
                    animator.Play("Shield"); nuevoEstado = PlayerState.Escudo; 
                }

                /////////////// Parte del buffer ///////////////
                // Esto lo hago con todos los estados siguientes (excepto el flujo de STOP y RUN).
                if(inputBuffer.Count > 0)
                {
                    // While falling, a buffered attack or shot always plays the air animation,
                    // never the ground one.
                    if(inputBuffer.Peek() == "attack") 
                    { inputBuffer.Dequeue(); animator.Play("Ataque Aire 3"); nuevoEstado = PlayerState.Ataque_aire; }

                    else if(inputBuffer.Peek() == "shot") 
                    { inputBuffer.Dequeue(); animator.Play("AirShot"); nuevoEstado = PlayerState.Disparo_aire; }
                }
                ////////////////////////////////////////////////

            break;

            /////////////////////////////////////////////
            // El personaje está agachado.
            /////////////////////////////////////////////
            case PlayerState.Agachado:

                usaArco = Input.GetButtonDown("Fire 3") && ataques.carcajActual > 0 && puedeDisparar; 

                // While crouched, an attack press stays buffered 0.2 s instead of 0.75 s; the
                // value is used when the press is queued at the top of the next Update.
                tiempoInputBuffer = 0.2f;
                
                // Crouching keeps vertical speed but sets horizontal speed to zero every frame,
                // after Movimiento has run.
                control.Movimiento(false, true); rb2d.velocity = new Vector2(0f, rb2d.velocity.y);

                // Paso de Agachado a Quieto.
                if(agachado == false) 
                { animator.Play("Idle"); nuevoEstado = PlayerState.Quieto; }

                // Later checks win: an attack or bow press in the same frame overrides the shield,
                // and the bow overrides the attack.
                if(usaEscudo == true) 
                { 
                    SoundManager.CrearSonido(audioClips[1], transform.position, false);
                    nuevoEstado = PlayerState.Escudo_agachado; animator.Play("ShieldCover"); 
                }

                // The attack is taken straight from this frame's press; the same press was also
                // queued at the top of Update and stays there until QuitAction removes it or a
                // later state reads it.
                if(usaArma) { animator.Play("Ataque Agachado 1"); nuevoEstado = PlayerState.Ataque_agachado; }
                
                if(usaArco) { animator.Play("CoverShot"); nuevoEstado = PlayerState.Disparo_agachado; }
                
            break;

            /////////////////////////////////////////////
            // El personaje está agachado y subiendo su escudo.
            /////////////////////////////////////////////
            case PlayerState.Escudo_agachado:
                
                control.Movimiento(false, true); rb2d.velocity = new Vector2(0f, rb2d.velocity.y);
                
                // If crouch and shield are released in the same frame, the check below runs second
                // and the player ends in Agachado.
                if(agachado == false) 
                { animator.Play("Shield"); nuevoEstado = PlayerState.Escudo;  }

                if(usaEscudo == false) 
                { animator.Play("Cover"); nuevoEstado = PlayerState.Agachado; }

            break;

            /////////////////////////////////////////////
            // El personaje está cubriéndose con el escudo.
            /////////////////////////////////////////////
            case PlayerState.Escudo:

                // On the ground the shield holds the player in place; in the air velocity is not
                // zeroed, so the jump arc goes on.
                if(detectaSuelo) { control.Movimiento(false, true); rb2d.velocity = new Vector2(0f, rb2d.velocity.y); }
                else { control.Movimiento(true, false); }

                // Crouching behind the shield also needs control.puedeSaltar, so it is ignored in
                // mid-air.
                if(agachado == true && control.puedeSaltar) 
                { animator.Play("ShieldCover"); nuevoEstado = PlayerState.Escudo_agachado;  }

                // Lowering the shield goes to Idle on the ground or to Falling in the air; this
                // check runs last, so it overrides the crouch switch above.
                if(usaEscudo == false) 
                { 
                    if(detectaSuelo) { animator.Play("Idle"); nuevoEstado = PlayerState.Quieto; }
                    else { animator.Play("Falling"); nuevoEstado = PlayerState.Caida; }
                }

            break;

            /////////////////////////////////////////////
            // El personaje realiza su ataque número uno.
            /////////////////////////////////////////////
            case PlayerState.PrimerAtaque:
                
                // After a landed air attack the first hit skips its own t1 window and goes to t3.
                if(vieneDeCaer) { MeleeAttacks("T1", PlayerState.t3); }
                else { MeleeAttacks("T1", PlayerState.t1); }

            break;

            /////////////////////////////////////////////
            // Transición de ataque uno a ataque dos.
            /////////////////////////////////////////////
            case PlayerState.t1:

                // Chaining: t1 plays Attack2, t2 plays Attack3 and t3 plays Attack1, closing the
                // loop PrimerAtaque, t1, SegundoAtaque, t2, TercerAtaque, t3.
                TransitionsMelee("Attack2", PlayerState.SegundoAtaque);

            break;

            /////////////////////////////////////////////
            // El personaje realiza su ataque número dos.
            /////////////////////////////////////////////
            case PlayerState.SegundoAtaque:

                if(vieneDeCaer) { MeleeAttacks("T2", PlayerState.t3); }
                else { MeleeAttacks("T2", PlayerState.t2); }

            break;

            /////////////////////////////////////////////
            // Transición de ataque dos a ataque tres.
            /////////////////////////////////////////////
            case PlayerState.t2:

                TransitionsMelee("Attack3", PlayerState.TercerAtaque);

            break;

            /////////////////////////////////////////////
            // El personaje realiza su ataque número tres.
            /////////////////////////////////////////////
            case PlayerState.TercerAtaque:

                // The third hit always moves to t3, whatever vieneDeCaer holds.
                MeleeAttacks("T3", PlayerState.t3);

            break;

            /////////////////////////////////////////////
            // Transición de estado de combate cuerpo cuerpo.
            /////////////////////////////////////////////
            case PlayerState.t3:

                // In t3 movement cancels straight into Run in the same frame, without the
                // one-frame delay that t1 and t2 have.
                TransitionsMelee("Attack1", PlayerState.PrimerAtaque);

            break;

            /////////////////////////////////////////////
            // El personaje realiza el ataque al aire.
            /////////////////////////////////////////////
            case PlayerState.Ataque_aire:

                // If the ground is reached early this becomes Attack3 as TercerAtaque; otherwise
                // it waits for T3 Aire and moves to t_aire.
                AirAttacks("Attack3", PlayerState.TercerAtaque, "T3 Aire", PlayerState.t_aire);

            break;

            /////////////////////////////////////////////
            // Transición del estado del ataque al aire.
            /////////////////////////////////////////////
            case PlayerState.t_aire:

                // A buffered attack in t_aire replays the same air attack, so air hits repeat
                // instead of chaining.
                TransitionsAir("Ataque Aire 3", PlayerState.Ataque_aire);

            break;

            /////////////////////////////////////////////
            // El personaje realiza su ataque quieto y agachado.
            /////////////////////////////////////////////
            case PlayerState.Ataque_agachado:
                
                // The crouch attack has a single hit: T1 Agachado leads to t_agachado, where a
                // buffered attack replays Ataque Agachado 1.
                CoverAttacks("T1 Agachado", PlayerState.t_agachado);

            break;

            /////////////////////////////////////////////
            // Transición para el estado del ataque quieto y agachado.
            /////////////////////////////////////////////
            case PlayerState.t_agachado:

                TransitionsCover("Ataque Agachado 1", PlayerState.Ataque_agachado);

            break;

            /////////////////////////////////////////////
            // El personaje realiza su disparo quieto.
            /////////////////////////////////////////////
            case PlayerState.Disparo:
                
                // The ground shot keeps the player still until the clip's normalized time reaches
                // 1, then starts the reload and returns to Idle.
                GetAnim();

                rb2d.velocity = new Vector2(0f, rb2d.velocity.y);
                
                if(animatorState.normalizedTime >= 1) 
                { 
                    StartCoroutine(RecargarArco());
                    // Estado y animación de vuelta al idle.
                    animator.Play("Idle"); nuevoEstado = PlayerState.Quieto; 
                }

            break;

            /////////////////////////////////////////////
            // El personaje realiza su disparo al aire.
            /////////////////////////////////////////////
            case PlayerState.Disparo_aire:
                
                GetAnim();

                control.Movimiento(true, false);

                // Landing before 95% of the air shot swaps to GroundShot at the same elapsed time,
                // so the shot finishes on the ground as Disparo, which starts the reload.
                if(control.puedeSaltar && animatorState.normalizedTime < 0.95f) 
                { OverlapAnimation("GroundShot"); nuevoEstado = PlayerState.Disparo;  }
                
                // When the clip ends, the next state depends on ground contact and vertical speed;
                // with vertical speed exactly 0 in the air neither branch runs and the state stays
                // Disparo_aire.
                if(animatorState.normalizedTime >= 1) 
                {
                    StartCoroutine(RecargarArco());

                    if (control.puedeSaltar) 
                    { animator.Play("Idle"); nuevoEstado = PlayerState.Quieto; }
                    
                    else 
                    {
                        if (rb2d.velocity.y > 0) 
                        { animator.Play("Jump"); nuevoEstado = PlayerState.Salto; } 

                        if (rb2d.velocity.y < 0) 
                        { animator.Play("Falling"); nuevoEstado = PlayerState.Caida; }
                    }
                }
                
            break;

            /////////////////////////////////////////////
            // El personaje realiza su disparo agachado o tomando cobertura.
            /////////////////////////////////////////////
            case PlayerState.Disparo_agachado:
                
                GetAnim();

                if(animatorState.normalizedTime >= 1) 
                {
                    StartCoroutine(RecargarArco());

                    // After a crouched shot the player stays crouched only if still holding down.
                    if(agachado == true) 
                    { animator.Play("Cover"); nuevoEstado = PlayerState.Agachado; }
                    
                    else 
                    { animator.Play("Idle"); nuevoEstado = PlayerState.Quieto; }
                }

            break;

            /////////////////////////////////////////////
            // El personaje está rezando.
            /////////////////////////////////////////////
            case PlayerState.Rezando:
                
                // Praying only stops horizontal movement; no branch in this switch leaves Rezando,
                // while DejarDeRezar does.
                rb2d.velocity = new Vector2(0f, rb2d.velocity.y);

            break;

            /////////////////////////////////////////////
            // El personaje está usando una habilidad.
            /////////////////////////////////////////////
            case PlayerState.Skill:

                // During a skill the player stands still on the ground and keeps air control in
                // the air; Skills.CancelSkill sets Quieto again.
                if(detectaSuelo) { rb2d.velocity = new Vector2(0f, rb2d.velocity.y); }
                else { control.Movimiento(true, false); }

            break;
        }
        # endregion
    }

    /// <summary>
    /// Starts another Animator state at the same elapsed seconds as the current one, because
    /// normalized time times clip length gives seconds. Example: 0.4 of a 0.5 s clip is 0.2 s, so
    /// GroundShot starts 0.2 s in. It reads the live state, not the animatorState copy.
    /// </summary>
    private void OverlapAnimation(string newStateName)
    {
        float currentStateTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        float currentAnimationLength = animator.GetCurrentAnimatorStateInfo(0).length;
        float newStateTime = currentStateTime * currentAnimationLength;
        animator.PlayInFixedTime(newStateName, layer: 0, fixedTime: newStateTime);
    }
    
    private void GetAnim() { animatorState = animator.GetCurrentAnimatorStateInfo(0); }

    // Un método para revisar si el personaje está en el aire y cambiar secciones del estado si dependiendo de la condición.
    private void CheckNoGround() 
    { 
        // Animation and state depend on different flags: detectaSuelo picks the Jump or Falling
        // clip, while control.puedeSaltar picks the Salto or Caida state and the jump sound. With
        // vertical speed exactly 0 nothing changes.
        if(detectaSuelo == false) 
        { 
            if (rb2d.velocity.y > 0) { animator.Play("Jump"); control.Movimiento(true, true); } 
            else if (rb2d.velocity.y < 0) { animator.Play("Falling"); control.Movimiento(true, true); } 
        }

        if(control.puedeSaltar == false) 
        { 
            if(rb2d.velocity.y > 0) { SoundManager.CrearSonido(audioClips[0], transform.position, false); nuevoEstado = PlayerState.Salto; } 
            else if(rb2d.velocity.y < 0) { nuevoEstado = PlayerState.Caida; } 
        }
    }

    // Un método para revisar si el personaje está en el suelo y cambiar secciones del estado si dependiendo de la condición.
    private void CheckGround() 
    { 
        // Used from t_aire; it picks Run or Idle only while detectaSuelo is true and does nothing
        // otherwise.
        if(detectaSuelo == true) 
        { 
            if(Mathf.Abs(rb2d.velocity.x) > 0) { animator.Play("Run"); nuevoEstado = PlayerState.Corriendo; } 
            else { animator.Play("Idle"); nuevoEstado = PlayerState.Quieto; }
        }
    }

    /// <summary>
    /// Shared by Quieto and Corriendo. Movement and the jump start run first, CheckNoGround may
    /// then choose Salto or Caida, and while detectaSuelo is true the checks after it can still
    /// replace that; among them the shield beats crouch and a buffered action beats both.
    /// </summary>
    private void StopAndRun() 
    { 
        usaArco = Input.GetButtonDown("Fire 3") && ataques.carcajActual > 0 && puedeDisparar; 

        control.Movimiento(true, true); control.SaltoInicial(); 
        
        CheckNoGround();
        
        if(detectaSuelo == true) 
        { 
            if(agachado == true) { animator.Play("Cover"); nuevoEstado = PlayerState.Agachado; } 

            if(usaEscudo == true) 
            { 
                SoundManager.CrearSonido(audioClips[1], transform.position, false);
                animator.Play("Shield"); nuevoEstado = PlayerState.Escudo; 
            }

            /////////////// Parte del buffer ///////////////
            if(inputBuffer.Count > 0)
            {
                // A buffered attack is dequeued and starts Attack1, but a buffered shot is left in
                // the queue and only plays GroundShot, so the 0.2 s QuitAction set when it was
                // queued is what removes it.
                if(inputBuffer.Peek() == "attack") 
                { inputBuffer.Dequeue(); animator.Play("Attack1"); nuevoEstado = PlayerState.PrimerAtaque; } 

                else if(inputBuffer.Peek() == "shot") 
                { animator.Play("GroundShot"); nuevoEstado = PlayerState.Disparo; }
            }
            ////////////////////////////////////////////////
        }
    }
    
    /// <summary>
    /// Each hit sets horizontal speed to zero and turns movement, shield and crouch input into
    /// short queued actions, each dropped by QuitarAccionCorta after 0.1 s unless the next window
    /// takes it. The state moves on only when the Animator reaches nextAnimation on its own, for
    /// example T1 after Attack1.
    /// </summary>
    private void MeleeAttacks(string nextAnimation, PlayerState nextState) 
    { 
        rb2d.velocity = new Vector2(0f, rb2d.velocity.y);

        // Entering the first hit clears any movement carried over from an earlier combo.
        if(nuevoEstado == PlayerState.PrimerAtaque) { nuevoMovimiento = false; }
        
        if(movimiento == true) { inputBuffer.Enqueue("move"); Invoke("QuitarAccionCorta", 0.1f); }

        if(usaEscudo == true) { inputBuffer.Enqueue("shield"); Invoke("QuitarAccionCorta", 0.1f); }
        
        if(agachado == true) { inputBuffer.Enqueue("cover"); Invoke("QuitarAccionCorta", 0.1f); }
        
        GetAnim();
        
        if(animatorState.IsName(nextAnimation)) { vieneDeCaer = false; nuevoEstado = nextState; }
    }

    /// <summary>
    /// Handles the gap between hits. In t3 movement cancels straight into Run; in t1 and t2 a move
    /// seen live or taken from the buffer only sets nuevoMovimiento, and the run starts on the next
    /// frame. A held shield or crouch overrides that, and a matching buffered entry, checked after
    /// them, overrides both.
    /// </summary>
    private void TransitionsMelee(string nextAnimation, PlayerState nextState) 
    {
        GetAnim();

        if(nuevoEstado == PlayerState.t3) 
        {
            control.Movimiento(true, true); 
            if(Mathf.Abs(rb2d.velocity.x) > 0) { animator.Play("Run"); nuevoEstado = PlayerState.Corriendo; }
        }

        else 
        {
            if(nuevoMovimiento == true) 
            {
                control.Movimiento(true, true);
                if(Mathf.Abs(rb2d.velocity.x) > 0) { animator.Play("Run"); nuevoEstado = PlayerState.Corriendo; }
            }

            // A buffered move is taken only when it is at the front, before the attack, shot,
            // shield and cover checks further down.
            if(inputBuffer.Count > 0)
            { if(inputBuffer.Peek() == "move") { inputBuffer.Dequeue(); nuevoMovimiento = true; } }

            if(movimiento == true) { nuevoMovimiento = true; }
        }

        /////////////// Parte del buffer ///////////////
        if(usaEscudo == true) 
        { 
            SoundManager.CrearSonido(audioClips[1], transform.position, false);
            animator.Play("Shield"); nuevoEstado = PlayerState.Escudo; 
        }

        if(agachado == true) { animator.Play("Cover"); nuevoEstado = PlayerState.Agachado; }
        
        /////////////// Parte del buffer ///////////////
        if(inputBuffer.Count > 0)
        {
            if(inputBuffer.Peek() == "attack") 
            { inputBuffer.Dequeue(); animator.Play(nextAnimation); nuevoEstado = nextState; }

            else if(inputBuffer.Peek() == "shot") 
            { inputBuffer.Dequeue(); animator.Play("GroundShot"); nuevoEstado = PlayerState.Disparo; }

            else if(inputBuffer.Peek() == "shield") 
            { 
                inputBuffer.Dequeue();
                SoundManager.CrearSonido(audioClips[1], transform.position, false);
                animator.Play("Shield"); nuevoEstado = PlayerState.Escudo; 
            }

            else if(inputBuffer.Peek() == "cover") { inputBuffer.Dequeue(); animator.Play("Cover"); nuevoEstado = PlayerState.Agachado; }
        }

        // Jumping is allowed from any combo window while grounded; CheckNoGround then moves to
        // Salto or Caida once the body leaves the ground, replacing the choices above.
        if(detectaSuelo) { control.SaltoInicial(); }

        CheckNoGround();

        // If the Animator has already played back to Idle on its own, the combo ends in Quieto
        // whatever the checks above chose.
        if(animatorState.IsName("Idle")) { nuevoEstado = PlayerState.Quieto; }
    }

    /// <summary>
    /// Air attacks keep air control and end either by landing below 0.95 normalized time, which
    /// turns them into a ground attack at the same elapsed time, or by the Animator reaching
    /// nextAnimation. A shield press is queued for the t_aire window.
    /// </summary>
    private void AirAttacks(string overlapAnimation, PlayerState overlapState, string nextAnimation, PlayerState nextState) 
    {
        GetAnim();

        control.Movimiento(true, false);
        
        // After 95% of the clip a landing no longer converts it; the air attack plays out and
        // CheckGround in t_aire settles the state.
        if(control.puedeSaltar && animatorState.normalizedTime < 0.95f) 
        { vieneDeCaer = true; OverlapAnimation(overlapAnimation); nuevoEstado = overlapState; }
        
        // Parte del buffer
        if(usaEscudo == true) { inputBuffer.Enqueue("shield"); Invoke("QuitarAccionCorta", 0.1f); }

        if(animatorState.IsName(nextAnimation)) { nuevoEstado = nextState; }
    }

    /// <summary>
    /// Air recovery window. Ground detection, the shield, the buffer and the Animator's current
    /// state are checked in that order, each able to replace the earlier choice, so Idle, Jump or
    /// Falling reached by the Animator have the last word.
    /// </summary>
    private void TransitionsAir(string nextAnimation, PlayerState nextState) 
    {
        GetAnim();

        control.Movimiento(true, false);

        CheckGround();
        
        /////////////// Parte del buffer ///////////////
        if(usaEscudo == true) 
        { 
            SoundManager.CrearSonido(audioClips[1], transform.position, false); 
            animator.Play("Shield"); nuevoEstado = PlayerState.Escudo; 
        }

        if(inputBuffer.Count > 0)
        {
            if(inputBuffer.Peek() == "attack") 
            { inputBuffer.Dequeue(); animator.Play(nextAnimation); nuevoEstado = nextState; }

            else if(inputBuffer.Peek() == "shield") 
            { 
                inputBuffer.Dequeue();
                SoundManager.CrearSonido(audioClips[1], transform.position, false);
                animator.Play("Shield"); nuevoEstado = PlayerState.Escudo; 
            }

            else if(inputBuffer.Peek() == "shot") 
            { inputBuffer.Dequeue(); animator.Play("AirShot"); nuevoEstado = PlayerState.Disparo_aire; }
        }

        if(animatorState.IsName("Idle")) 
        { animator.Play("Idle"); nuevoEstado = PlayerState.Quieto; }
        
        if(animatorState.IsName("Jump")) 
        { animator.Play("Jump"); nuevoEstado = PlayerState.Salto; } 

        if(animatorState.IsName("Falling")) 
        { animator.Play("Falling"); nuevoEstado = PlayerState.Caida; }
    }
    
    /// <summary>
    /// While a crouch attack plays, standing up or shielding is queued as noCover or shield for 0.1
    /// s, so t_agachado can act on it.
    /// </summary>
    private void CoverAttacks(string nextAnimation, PlayerState nextState) 
    {
        GetAnim();

        if(agachado == false) { inputBuffer.Enqueue("noCover"); Invoke("QuitarAccionCorta", 0.1f); }

        if(usaEscudo == true) { inputBuffer.Enqueue("shield"); Invoke("QuitarAccionCorta", 0.1f); }
        
        if(animatorState.IsName(nextAnimation)) { nuevoEstado = nextState; }
    }

    /// <summary>
    /// Crouch recovery window: a shield held now gives the standing Shield, but a queued shield
    /// gives ShieldCover, and the buffer is checked later, so a queued entry wins. If the Animator
    /// is already back in Cover, Agachado overrides everything.
    /// </summary>
    private void TransitionsCover(string nextAnimation, PlayerState nextState) 
    {
        GetAnim();
        
        if(agachado == false) { inputBuffer.Enqueue("noCover"); Invoke("QuitarAccionCorta", 0.1f); }

        /////////////// Parte del buffer ///////////////
        if(usaEscudo == true) 
        { 
            SoundManager.CrearSonido(audioClips[1], transform.position, false);
            animator.Play("Shield"); nuevoEstado = PlayerState.Escudo; 
        }
        
        if(inputBuffer.Count > 0)
        {
            if(inputBuffer.Peek() == "attack") 
            { inputBuffer.Dequeue(); animator.Play(nextAnimation); nuevoEstado = nextState; }

            else if(inputBuffer.Peek() == "shot") 
            { inputBuffer.Dequeue(); animator.Play("CoverShot"); nuevoEstado = PlayerState.Disparo_agachado; }

            else if(inputBuffer.Peek() == "noCover") 
            { inputBuffer.Dequeue(); animator.Play("Idle"); nuevoEstado = PlayerState.Quieto; }

            else if(inputBuffer.Peek() == "shield") 
            {
                inputBuffer.Dequeue();
                SoundManager.CrearSonido(audioClips[1], transform.position, false);
                animator.Play("ShieldCover"); nuevoEstado = PlayerState.Escudo_agachado; 
            }
        }

        if(animatorState.IsName("Cover")) { animator.Play("Cover"); nuevoEstado = PlayerState.Agachado; }
    }

    /// <summary>
    /// Called through Invoke by its name as a string, so renaming it stops the timed removal; it
    /// drops the front entry of any kind and does nothing on an empty queue.
    /// </summary>
    protected void QuitAction() 
    { if(inputBuffer.Count > 0) { inputBuffer.Dequeue(); } }

    // Las acciones cortas (move, shield, cover, noCover) quitan la suya, no un ataque o disparo guardado.
    protected void QuitarAccionCorta() 
    { 
        // Rebuilds the queue without the first entry that is not attack or shot. Example: [attack,
        // move, shield] becomes [attack, shield], while [attack, shot] stays the same. It is also
        // called by name, 0.1 s after each short action is queued.
        Queue<string> resto = new Queue<string>(); bool quitada = false;
        foreach(string accion in inputBuffer) 
        { 
            if(quitada == false && accion != "attack" && accion != "shot") { quitada = true; } 
            else { resto.Enqueue(accion); } 
        }
        // The field now points to the new queue, so any reference to the old one no longer sees
        // changes.
        inputBuffer = resto;
    }
    
    // Método público creado para llamarse desde otro estado.

    public void Rezar(float x)
    {
        // Turns to face x: scale -1 when x is to the left, 1 when it is to the right, and no
        // change when the positions are equal.
        if(transform.position.x > x)
        {
            transform.localScale = new Vector3(-1f, 1, 1);
        }

        if(transform.position.x < x)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
        // Playing T Rezar and setting Rezando together leaves the Rezando case, which zeroes
        // horizontal speed, in charge until DejarDeRezar runs.
        animator.Play("T Rezar");
        nuevoEstado = PlayerState.Rezando;
    }

    /// <summary>
    /// Ends the prayer by setting Idle and Quieto directly, outside the switch, just as Rezar
    /// entered it.
    /// </summary>
    public void DejarDeRezar()
    {
        animator.Play("Idle");
        nuevoEstado = PlayerState.Quieto;
        
    }
}
