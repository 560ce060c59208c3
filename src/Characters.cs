/*
 * Runs one Unity 2D character, which can be a named character, a friendly NPC or a hostile enemy.
 * It moves the character by setting the Rigidbody2D velocity, checks for ground and jumps over low
 * steps, patrols between two points, runs an enemy state machine with a health bar, and types
 * dialogue into a speech balloon. Update picks one of two paths: during a cinematic the character
 * follows the `mover` field, and otherwise it checks for ground and runs the AI. FixedUpdate casts
 * rays that set `saltoBajo` and `debeVolver`, and the next frame's movement methods read them.
 * Start must run first, because every other method uses the references and starting values it
 * stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// The npc, hostil, rango and patrulla flags choose which parts of Update, FixedUpdate and the
/// gizmo drawing run for a given character.
/// </summary>
public class Characters : MonoBehaviour
{

    /// <summary>
    /// Set in FixedUpdate when the middle and upper rays both hit, or when the ground ray finds no
    /// floor. While it is true, Perseguir stops the chase.
    /// </summary>
    private bool debeVolver;

    /// <summary>
    /// Read only while enCinematica is true, when Update turns it into MoverDerecha, MoverIzquierda
    /// or Frenar each frame. Start resets it to Ninguno.
    /// </summary>
    [HideInInspector]public Mover mover;

    public enum Mover 
    {
        Derecha,
        Izquierda,
        Ninguno
    }

    /// <summary>
    /// The enemy state machine runs on these values. Esperar switches between Quieto and
    /// Deambulando, Update sets Muerto when health runs out, Stop holds the enemy still and
    /// Disparando keeps it facing the player with ejecutarAtaque on.
    /// </summary>
    public enum Estados
    {
        Quieto,
        Deambulando,
        Persiguiendo,
        Atacando,
        Regresando,
        Muerto,
        Stop,
        Disparando
    }
    /// <summary>
    /// Stored in Start only for hostile NPCs. Update treats `estado == estadoInicial` as the idle
    /// state in which aggro is checked, and Regresar and Revivir restore it.
    /// </summary>
    [HideInInspector]public Estados estadoInicial;

    /// <summary>
    /// Spawn position and facing, recorded in Start only for hostile NPCs. Regresar and Revivir
    /// snap the character back to them.
    /// </summary>
    private Vector3 posicionInicial;
    private Vector3 orientacionInicial;

    /// <summary>
    /// Hablar casts the selected value to int to index gm.nombres.lista, so this order must match
    /// that list.
    /// </summary>
    public enum Personajes
    {
        Licarion,
        Aclemon,
        Dimias,
        Jeromedes,
        Persefone,
        Hades,
        Demeter,
        Atenea,
        Hermes,
        Hestia,
        Apolo,
        Afrodita,
        Ares,
        Poseidon,
        Artemisa,
        Hefesto,
        Hera,
        Zeus,
        Caronte,
        Orfeo,
        Aldeano,
        Aldeana,
        Ciudadano,
        Ciudadana,
        Mercader,
        Esqueleto,
        Fantasma            
    }
    [Header("Velocidad de Movimiento Basico")]
    [Range(1f,20f)]public float velocidad = 1f;
    /// <summary>
    /// Size of the box tested at `pies` each non-cinematic frame to set detectaSuelo. It is also
    /// drawn as the white gizmo.
    /// </summary>
    [SerializeField]protected Vector2 radioDePies = new Vector2(0.42f, 0.25f);

    [Header("ID del Nombre")]
    [SerializeField]protected Personajes nombre;
    //Dialogos y nombres

    [Header("Tipo de personaje")]
    [SerializeField]private bool hostil;

    /// <summary>
    /// When false, Update only checks for ground and runs the jump control, and FixedUpdate casts
    /// no rays.
    /// </summary>
    [SerializeField]protected bool npc;

    /// <summary>
    /// A ranged enemy stays in Atacando when the player leaves areaDeNoDecteccion, instead of going
    /// back to the chase. Its arrows come from DisparoEnemigo.
    /// </summary>
    [ConditionalHide("hostil",true,false)]
    [SerializeField]private bool rango;

    [ConditionalHide("npc",true,false)]
    public Estados estado;

    /// <summary>
    /// Only makes Start compute the patrol endpoints. Deambular runs whenever estado is
    /// Deambulando.
    /// </summary>
    [ConditionalHide("npc",true,false)]
    [SerializeField]private bool patrulla;
    
    /// <summary>
    /// Both distances are offsets from the spawn x. For example, spawn x 5 with 3 right and 2 left
    /// gives endpoints 8 and 3.
    /// </summary>
    [Header("Movimiento de patrulla")]
    [ConditionalHide("patrulla",true,false)]
    [SerializeField]private float distanciaDerecha;
    [ConditionalHide("patrulla",true,false)]
    [SerializeField]private float distanciaIzquierda;

    /// <summary>
    /// True turns at an endpoint at once. False pauses through Esperar for tiempoDeEspera seconds
    /// in the Quieto state.
    /// </summary>
    [ConditionalHide("patrulla",true,false)]
    [SerializeField]private bool giroInstantaneo;
    [ConditionalHide("patrulla",true,false)]
    [SerializeField]private float tiempoDeEspera;
    private Vector3 destinoDerecho;
    private Vector3 destinoIzquierdo;
    /// <summary>
    /// Starts false, so the first patrol leg heads left.
    /// </summary>
    private bool irHaciaDerecha;
    private bool esperando;
    /// <summary>
    /// Kept so that Provocar can stop a pending pause before the pause sets estado back to
    /// Deambulando.
    /// </summary>
    private Coroutine ultimaEspera;

    [Header("Interfaz de personaje")]
    [SerializeField]private GameObject globoDeDialogo;
    [SerializeField]private GameObject dialogo;
    [SerializeField]private GameObject locutor;
    [SerializeField]protected GameObject canvasDelDialogo;
    /// <summary>
    /// While true, Update skips ground checks, jumping and AI, and drives movement only from
    /// `mover`.
    /// </summary>
    [HideInInspector]public bool enCinematica;
    /// <summary>
    /// True while Escribir is typing a line. Pressing Jump in a cinematic then shows the whole line
    /// at once.
    /// </summary>
    [HideInInspector]public bool hablando;
    /// <summary>
    /// Remembers the current line so that CompletarDialogo can show it in full.
    /// </summary>
    private int indiceGlobal;
    private Coroutine ultimoDialogo;

    [Header("Sonidos")]
    [SerializeField]protected Sonido[] audioClips;

    [Header("Efecto Shake")]
    [SerializeField]public float intensidadAtaque;
    [SerializeField]public float duracionAtaque;


    [Header("Deteccion de Terreno")]
    [SerializeField]protected LayerMask capaDeTerreno;

    /// <summary>
    /// Origins of the four rays cast in FixedUpdate. Each matching fin vector gives a ray's
    /// direction.
    /// </summary>
    [ConditionalHide("npc",true,false)]
    [SerializeField]private Transform detectorSuelo;
    [ConditionalHide("npc",true,false)]
    [SerializeField]private Transform detectorSaltoB;
    [ConditionalHide("npc",true,false)]
    [SerializeField]private Transform detectorSaltoM;
    [ConditionalHide("npc",true,false)]
    [SerializeField]private Transform detectorSueloA;
    [ConditionalHide("npc",true,false)]
    [SerializeField]private Vector3 finDetectorSuelo;
    [ConditionalHide("npc",true,false)]
    [SerializeField]private Vector3 finSaltoB;
    [ConditionalHide("npc",true,false)]
    [SerializeField]private Vector3 finSaltoM;
    [ConditionalHide("npc",true,false)]
    [SerializeField]private Vector3 finSaltoA;
    [ConditionalHide("npc",true,false)]
    [SerializeField]private float delaySalto;
    [ConditionalHide("npc",true,false)]
    [SerializeField]private float fuerzaMenor;
    [ConditionalHide("npc",true,false)]
    [SerializeField]private float fuerzaMayor;
    [SerializeField]protected Transform pies;
    /// <summary>
    /// True when only the low ray hits, meaning the obstacle ahead is a low step. MoverDerecha and
    /// MoverIzquierda then start Saltar while grounded.
    /// </summary>
    private bool saltoBajo;
    private bool saltoAlto;
    [HideInInspector]public bool detectaSuelo;

    [Header("Control del salto")]
    [ConditionalHide("npc",true,false)]
    [SerializeField]private float tiempoSaltoTotal;
    [ConditionalHide("npc",true,false)]
    [SerializeField]private float impulso;
    [ConditionalHide("npc",true,false)]
    [SerializeField]private float tiempoDePulsacion;
    [ConditionalHide("npc",true,false)]
    private bool botonVirtual;
    [ConditionalHide("npc",true,false)]
    private bool enSalto;
    [ConditionalHide("npc",true,false)]
    private float tiempoSaltoActual;

    [Header("Variables del Enemigo")]
    
    [ConditionalHide("hostil",true,false)]
    [SerializeField]protected int dañoEnemigo;

    [ConditionalHide("hostil",true,false)]
    [SerializeField]private int vidaMaxima = 120;

    [ConditionalHide("hostil",true,false)]
    [SerializeField]private float multiplicador;

    /// <summary>
    /// Each area is a box centred on the character. While chasing, a player inside this one sets
    /// ejecutarAtaque.
    /// </summary>
    [ConditionalHide("hostil",true,false)]
    [SerializeField]private Vector2 areaDeDeteccion;

    /// <summary>
    /// A melee enemy whose player leaves this box during the attack-transition animation returns to
    /// the chase.
    /// </summary>
    [ConditionalHide("hostil",true,false)]
    [SerializeField]private Vector2 areaDeNoDecteccion;

    /// <summary>
    /// Any player inside this box sets veJugador, which triggers aggro and interrupts a return.
    /// </summary>
    [ConditionalHide("hostil",true,false)]
    [SerializeField]private Vector2 areaDeAggro;

    /// <summary>
    /// Leaving this box makes a chasing enemy stop and switch to Regresando.
    /// </summary>
    [ConditionalHide("hostil",true,false)]
    [SerializeField]private Vector2 areaDePersecucion;

    [ConditionalHide("hostil",true,false)]
    [SerializeField]protected LayerMask capaDeJugador;

    /// <summary>
    /// The timer coroutine that hides the health bar. Each hit restarts it.
    /// </summary>
    private Coroutine ultimaBarra;

    /// <summary>
    /// These flags are recomputed every Update for hostile characters, before the state machine
    /// reads them.
    /// </summary>
    private bool veJugador;
    private bool alcanzaJugador;
    private bool noAlcanzaJugador;
    private bool perdioJugador;
    private bool jugadorEnLaDerecha;
    private bool destinoEnLaDerecha;
    /// <summary>
    /// Public flag that is on while the player is inside areaDeDeteccion during a chase, and always
    /// on while Disparando.
    /// </summary>
    [HideInInspector]public bool ejecutarAtaque;
    /// <summary>
    /// Base speed saved in Start. It is restored in the idle state and when a return completes.
    /// </summary>
    private float velocidadInicial;

    [ConditionalHide("hostil",true,false)]
    [SerializeField]private Transform enemyImpactZone;

    [ConditionalHide("hostil",true,false)]
    [SerializeField]private float enemyHitRadius;

    [ConditionalHide("hostil",true,false)]
    public GameObject barraDeSalud;
    
    /// <summary>
    /// nivelDeBarra jumps to the remaining health fraction at once, while effectoDeBarra shrinks
    /// toward it at velocidadDelEfecto per second. The result is a trailing damage effect.
    /// </summary>
    [ConditionalHide("hostil",true,false)]
    [SerializeField]private GameObject nivelDeBarra;

    [ConditionalHide("hostil",true,false)]
    [SerializeField]private GameObject effectoDeBarra;

    /// <summary>
    /// Starts at the inspector value. When it reaches zero, the death block in Update runs once,
    /// because that block changes the tag it checks.
    /// </summary>
    [ConditionalHide("hostil",true,false)]
    [SerializeField]private int vidaActual;

    [ConditionalHide("hostil",true,false)]
    [SerializeField]private float velocidadDelEfecto;

    [ConditionalHide("hostil",true,false)]
    [SerializeField]private float delay;

    /// <summary>
    /// Without this flag, a hostile character only updates its bar, checks for death and sets
    /// veJugador. The state machine never runs.
    /// </summary>
    [ConditionalHide("hostil",true,false)]
    [SerializeField]private bool persigueJugador;

    /// <summary>
    /// Its tag is kept in step with the character's own Enemy/EnemyDead tag.
    /// </summary>
    [ConditionalHide("hostil",true,false)]
    [SerializeField]private GameObject cajaDeContacto;

    /// <summary>
    /// DisparoEnemigo chooses between these two prefabs by facing.
    /// </summary>
    [ConditionalHide("rango",true,false)]
    [SerializeField]private GameObject flechaDerecha;

    [ConditionalHide("rango",true,false)]
    [SerializeField]private GameObject flechaIzquierda;

    [ConditionalHide("rango",true,false)]
    [SerializeField]private Transform zonaDeFlecha;

    protected Rigidbody2D rb2d;
    [HideInInspector]public Animator animator;
    [HideInInspector]public CinemachineShake cmShake;

    protected GameMaster gm;
    private Player player;
    private GameObject gameObject_Player;

    /// <summary>
    /// Stores components and scene objects, hides the balloon, then sets up the NPC and enemy data.
    /// "CM vcam1", "Game Master" and an object tagged Player must exist when Start runs.
    /// </summary>
    protected void Start()
    {
        rb2d = GetComponent<Rigidbody2D>(); //Referencia componente Rigidbody2D
        animator = GetComponent<Animator>(); //Referencia componente Animator
        animator.SetBool("IsNPC",npc); //Habilito NPC del Animator
        cmShake = GameObject.Find("CM vcam1").GetComponent<CinemachineShake>(); //Busca el efecto shake de Cinemachine
        gm = GameObject.Find("Game Master").GetComponent<GameMaster>();
        
        // Only Licarion keeps its health bar in whatever state the scene left it.
        if(nombre != Personajes.Licarion && barraDeSalud != null){
            barraDeSalud.SetActive(false);
        }

        hablando = false;
        NoHablar();

        mover = Mover.Ninguno;

        if(npc){
            gameObject_Player = GameObject.FindGameObjectWithTag("Player");
            // Both this character and the player need a BoxCollider2D. Their contacts are ignored
            // so the two never push each other physically.
            Physics2D.IgnoreCollision(GetComponent<BoxCollider2D>(),gameObject_Player.GetComponent<BoxCollider2D>());

            if(patrulla){
                // The endpoints are fixed from the spawn position here, so later movement does not
                // shift the patrol range.
                destinoDerecho = new Vector3(transform.position.x + distanciaDerecha, transform.position.y, transform.position.z);
                destinoIzquierdo = new Vector3(transform.position.x - distanciaIzquierda, transform.position.y, transform.position.z);
            }            

            if(hostil){
                gameObject.tag = "Enemy";
                gameObject.layer = 8; //Layer de enemigos
                player = gameObject_Player.GetComponent<Player>();
                velocidadInicial = velocidad;
                posicionInicial = transform.position;
                orientacionInicial = transform.localScale;
                // These snapshots are what Regresar and Revivir restore.
                estadoInicial = estado;
            }          
            
        }
        
    }
    //Funciones De salto de NPC
    private void SaltoBajo(){
        // Adds an upward impulse of fuerzaMenor. SaltoAlto applies fuerzaMayor only while
        // saltoAlto is set.
        rb2d.AddForce(new Vector3(0, fuerzaMenor), ForceMode2D.Impulse);
    }
    private void SaltoAlto(){
        if(saltoAlto){
            rb2d.AddForce(new Vector3(0, fuerzaMayor), ForceMode2D.Impulse);
        }
    }

    private void Detenerse(){
        // Prints only if debeVolver is still true when the delayed call queued by Update arrives.
        if(debeVolver){
            print("TIENE QUE FRENAR");
        }
    }

    protected void Update()
    {
        
        if(enCinematica){
            // Copies the character's x-scale sign onto the dialogue canvas every cinematic frame.
            canvasDelDialogo.transform.localScale = new Vector3(transform.localScale.x , 1f, 1f);
            if(Input.GetButtonDown("Jump") && hablando){
                CompletarDialogo();
            }
            if(mover == Mover.Derecha){
                MoverDerecha();
            } else if(mover == Mover.Izquierda){
                MoverIzquierda();
            } else if(mover == Mover.Ninguno){
                Frenar();
            }
        }else{
            // Read this frame by ControlSaltoNPC and by the movement methods' jump trigger.
            detectaSuelo = Physics2D.OverlapBox(pies.position,radioDePies,0,capaDeTerreno);
            ControlSaltoNPC();

            if(npc){
                if(estado == Estados.Deambulando){
                    Deambular();
                }

                if(debeVolver){
                    // Queued every frame while debeVolver stays true, so several delayed calls can
                    // be pending at once.
                    Invoke("Detenerse", 0.1f);
                }
                
                //ENEMIGOS
                if(hostil){
                    // The bar animates every frame regardless of state, so the trailing effect
                    // keeps catching up even after death.
                    ActualizarBarra();

                    // Checking the tag makes this block run once per death, so gm.contador rises
                    // by one. Revivir restores the tag so the block can run again.
                    if (vidaActual <= 0 && gameObject.tag == "Enemy") {
                        Frenar();
                        animator.Play("Dead");

                        gameObject.tag = "EnemyDead";
                        estado = Estados.Muerto;
                        cajaDeContacto.tag = "EnemyDead";

                        gm.contador += 1;
                    }

                    veJugador = Physics2D.OverlapBox(transform.position,areaDeAggro,0,capaDeJugador);       //Vista de enemigo

                    //Enemigo Patrulla Lineal
                    if(persigueJugador){

                        alcanzaJugador = Physics2D.OverlapBox(transform.position,areaDeDeteccion,0,capaDeJugador);            //Ataque de Enemigo
                        noAlcanzaJugador = !Physics2D.OverlapBox(transform.position,areaDeNoDecteccion,0,capaDeJugador);      //Revision cuando esta fuera del rango de ataque
                        perdioJugador = !Physics2D.OverlapBox(transform.position,areaDePersecucion,0,capaDeJugador);         //Revision cuando esta fuera del rango perseguir
                        jugadorEnLaDerecha = player.transform.position.x >= transform.position.x;
                        destinoEnLaDerecha = posicionInicial.x >= transform.position.x;
                        // Idle branch: resets speed and provokes only when the player is both in
                        // view and on the ground.
                        if(estado == estadoInicial){
                            
                            velocidad = velocidadInicial;
                            if(veJugador && player.detectaSuelo){
                                Provocar();
                            }

                        } else if(estado == Estados.Persiguiendo){
                
                            Perseguir();
                            if(alcanzaJugador){
                                ejecutarAtaque = true;
                            } else {
                                ejecutarAtaque = false;
                            }

                            // Checked after Perseguir, so an enemy that lost the player already
                            // moved this frame before stopping.
                            if(perdioJugador){
                                Frenar();
                                estado = Estados.Regresando;
                            }

                        } else if(estado == Estados.Atacando){

                            Atacando();

                            // A melee enemy leaves the attack only while the animator is in this
                            // named state, and only once the player is outside areaDeNoDecteccion.
                            if(noAlcanzaJugador && animator.GetCurrentAnimatorStateInfo(0).IsName("Transicion Enemigo 2")){ 
                                if(!rango){
                                    animator.Play("Idle");
                                    estado = Estados.Persiguiendo;
                                }
                            }
                        }else if(estado == Estados.Regresando){

                            // A return can be interrupted, since seeing the player again switches
                            // straight back to the chase.
                            Regresar();
                            if(veJugador){
                                estado = Estados.Persiguiendo;
                            }

                        }else if(estado == Estados.Stop){
                            Frenar();
                        }else if(estado == Estados.Disparando){
                            Atacando();
                            ejecutarAtaque = true;
                        }
                    }
                }
            }
        }
    }
    private void FixedUpdate() {
        if(npc){
            // Four rays. The ground ray points along finDetectorSuelo, and the three jump rays
            // point forward with facing.
            RaycastHit2D raycastSuelo = Physics2D.Raycast(detectorSuelo.position, finDetectorSuelo, Mathf.Abs(finDetectorSuelo.y), capaDeTerreno);
            RaycastHit2D raycastSaltoB = Physics2D.Raycast(detectorSaltoB.position, finSaltoB * transform.localScale.x, finSaltoB.x, capaDeTerreno);
            RaycastHit2D raycastSaltoM = Physics2D.Raycast(detectorSaltoM.position, finSaltoM * transform.localScale.x, finSaltoM.x, capaDeTerreno);
            RaycastHit2D raycastSaltoA = Physics2D.Raycast(detectorSueloA.position, finSaltoA * transform.localScale.x, finSaltoA.x, capaDeTerreno);

            // Low hit with middle and upper clear gives a jumpable step. Example: low true, middle
            // false, upper false gives true. Adding a middle hit gives false.
            saltoBajo = raycastSaltoB && !raycastSaltoM && !raycastSaltoA;
            // Because && binds tighter than ||, this reads as (middle and upper both hit) or no
            // ground ahead.
            debeVolver = raycastSaltoM && raycastSaltoA || !raycastSuelo;
        }     
    }

    /// <summary>
    /// Holds the virtual jump button for tiempoDePulsacion seconds. ControlSaltoNPC reads it every
    /// Update.
    /// </summary>
    IEnumerator Saltar(){
        
        botonVirtual = true;
        
        yield return new WaitForSeconds(tiempoDePulsacion);
        botonVirtual = false;
    }

    /// <summary>
    /// Touching ground with the button down starts a jump and loads tiempoSaltoTotal. Each frame
    /// then sets vertical speed to impulso and subtracts deltaTime until the timer or the button
    /// runs out.
    /// </summary>
    private void ControlSaltoNPC(){

        if(detectaSuelo && botonVirtual){
            enSalto = true;
            tiempoSaltoActual = tiempoSaltoTotal;
        }
        if(botonVirtual && enSalto){
            if(tiempoSaltoActual > 0){
                rb2d.velocity = new Vector2(rb2d.velocity.x, impulso);
                tiempoSaltoActual -= Time.deltaTime;
            }else{
                enSalto = false;
            }
        }
        if(!botonVirtual){
            enSalto = false;
        }
    }

    /// <summary>
    /// Cancels any patrol pause first, because its coroutine would otherwise later overwrite estado
    /// with Deambulando. It then raises speed by multiplicador and starts the chase.
    /// </summary>
    public void Provocar(){
        if(ultimaEspera != null){
            StopCoroutine(ultimaEspera);
        }
        velocidad = velocidadInicial * multiplicador; 
        estado = Estados.Persiguiendo;
    }

    /// <summary>
    /// Arriving at an endpoint with pauses enabled calls Esperar, which sets Quieto. Update then
    /// stops calling Deambular, so only one pause starts per arrival.
    /// </summary>
    private void Deambular(){
        //Derecha
        if(irHaciaDerecha){
            if(transform.position.x < destinoDerecho.x){
                MoverDerecha();
            }
            else{
                if(!giroInstantaneo){
                    ultimaEspera = StartCoroutine(Esperar(tiempoDeEspera, false));
                } else{
                    irHaciaDerecha = false;
                }           
            }
        //Izquierda
        }else{
            if(transform.position.x > destinoIzquierdo.x){
                MoverIzquierda();
            }
            else{
                if(!giroInstantaneo){
                    ultimaEspera = StartCoroutine(Esperar(tiempoDeEspera, true));
                } else{
                    irHaciaDerecha = true;
                }       
            }   
        }        
    }
    /// <summary>
    /// Frenar runs after the move in the same frame, so a drop or tall wall ahead zeroes horizontal
    /// speed while the chase state stays unchanged.
    /// </summary>
    private void Perseguir(){

        if(jugadorEnLaDerecha){
            MoverDerecha();
        }else{
            MoverIzquierda();
        }
        if(debeVolver){
            Frenar();
        }

    }

    /// <summary>
    /// The direction comes from destinoEnLaDerecha, computed in Update. Within 0.1 of the spawn x
    /// the enemy snaps back and restores its speed and state. Example: spawn x 4, moving right and
    /// reaching 3.95, snaps to 4.
    /// </summary>
    private void Regresar(){

        //Ir a la derecha
        if(destinoEnLaDerecha){
            MoverDerecha();

            if(transform.position.x >= posicionInicial.x - 0.1f){
                
                Frenar();
                transform.position = posicionInicial;
                transform.localScale = orientacionInicial;
                velocidad = velocidadInicial;
                estado = estadoInicial;
            }
        }else{
            MoverIzquierda();

            if(transform.position.x <= posicionInicial.x + 0.1f){
                Frenar();
                transform.position = posicionInicial;
                transform.localScale = orientacionInicial;
                velocidad = velocidadInicial;
                estado = estadoInicial;
            }
        }
    }

    /// <summary>
    /// Turns toward the player only during the named transition animation, which locks facing for
    /// the rest of the attack.
    /// </summary>
    private void Atacando(){
        
        if(animator.GetCurrentAnimatorStateInfo(0).IsName("Transicion Enemigo 2")){
            if(jugadorEnLaDerecha){
                transform.localScale = new Vector3(1,1,1);
            }else{
                transform.localScale = new Vector3(-1,1,1);
            }
        }
    }

    private void AtaqueEnemigo(){
        // Finds every player-layer collider inside the hit circle around enemyImpactZone.
        Collider2D[] objetosImpactados = Physics2D.OverlapCircleAll(enemyImpactZone.position, enemyHitRadius, capaDeJugador);
                
        foreach(Collider2D objeto in objetosImpactados){
            
            // A collider without the Player tag ends the whole loop, not just that entry.
            if(objeto.tag != "Player")
                return;

            Vector3 knockback;
            if(!jugadorEnLaDerecha){
                knockback = objeto.transform.position + new Vector3(1f,0f,0f);
            } else {
                knockback = objeto.transform.position + new Vector3(-1f,0f,0f);
            }
            
            // Each Player-tagged hit needs an Estadisticas component. The shake then depends on
            // its inmune flag as read after TakeDamage.
            objeto.GetComponent<Estadisticas>().TakeDamage(dañoEnemigo, true, false, objeto.transform.position, this.transform.position);
            if (objeto.GetComponent<Estadisticas>().inmune == false){
                cmShake.Shake(intensidadAtaque, duracionAtaque);
            }
        }
    }
    
    private void DisparoEnemigo(){
        // Only an x scale of exactly 1 counts as facing right. Any other value spawns the
        // left-facing arrow.
        if(transform.localScale.x == 1)
            Instantiate(flechaDerecha, zonaDeFlecha.position, Quaternion.identity);
        else
            Instantiate(flechaIzquierda, zonaDeFlecha.position, Quaternion.identity);
    }

    /// <summary>
    /// Sets horizontal speed and feeds its size to the animator. Facing flips only once speed
    /// passes 0.1, so a zero velocidad leaves facing as it was.
    /// </summary>
    private void MoverDerecha(){
        rb2d.velocity = new Vector2(velocidad, rb2d.velocity.y);
        animator.SetFloat("Speed X", Mathf.Abs(rb2d.velocity.x));

        if(rb2d.velocity.x > 0.1f){
            transform.localScale = new Vector3(1f , 1f , 1f);
        }
        if(saltoBajo && detectaSuelo){
            StartCoroutine(Saltar());
        }
    }
    /// <summary>
    /// Mirror of MoverDerecha. A low step ahead while grounded starts the virtual jump here too.
    /// </summary>
    private void MoverIzquierda(){
        rb2d.velocity = new Vector2(-velocidad, rb2d.velocity.y);
        animator.SetFloat("Speed X", Mathf.Abs(rb2d.velocity.x));
        

        if(rb2d.velocity.x < -0.1f){
            transform.localScale = new Vector3(-1f , 1f, 1f);
        }
        if(saltoBajo && detectaSuelo){
            StartCoroutine(Saltar());
        }
    }

    /// <summary>
    /// Zeroes only horizontal speed, so gravity and any jump in progress continue.
    /// </summary>
    public void Frenar(){
        rb2d.velocity = new Vector2(0, rb2d.velocity.y);
        animator.SetFloat("Speed X", Mathf.Abs(rb2d.velocity.x));
    }

    /// <summary>
    /// Enters Quieto and stops the character, sets the next direction, waits `s` seconds, then
    /// resumes Deambulando.
    /// </summary>
    IEnumerator Esperar(float s, bool haciaDerecha){
        esperando = true;
        estado = Estados.Quieto;
        Frenar();  
        irHaciaDerecha = haciaDerecha;
        yield return new WaitForSeconds(s);
        estado = Estados.Deambulando;
        esperando = false;
    }

    private void ActualizarBarra(){
        //Achicar el efecto de la barra de salud por daño recibido
        float porcentajeVida = vidaActual * 100 / vidaMaxima;
        if(porcentajeVida < 0)
            porcentajeVida = 0;

        Vector3 escalaBarra = new Vector3(porcentajeVida/100, nivelDeBarra.transform.localScale.y, nivelDeBarra.transform.localScale.z);
        nivelDeBarra.transform.localScale = escalaBarra;

        //Funcion que retorna un valor que se mueve desde un punto A hasta un punto B dependiendo de la velocidad pedida
        effectoDeBarra.transform.localScale = Vector3.MoveTowards(effectoDeBarra.transform.localScale, escalaBarra, velocidadDelEfecto * Time.deltaTime);
    }

    /// <summary>
    /// Hits are ignored once health is at zero. A hit provokes an enemy that did not see the player
    /// and plays the first clip. The death state itself is set by the next Update.
    /// </summary>
    public void ActualizarVida(int daño){
        if(vidaActual <= 0)
            return;
           
        vidaActual -= daño;
        
        if(!veJugador){
            Provocar();    
        }
        SoundManager.CrearSonido(audioClips[0],transform.position,true);  

        if(ultimaBarra != null){
            StopCoroutine(ultimaBarra);
        }

        // A surviving hit restarts the visible-bar timer, while a lethal hit hides the bar
        // immediately.
        if(vidaActual > 0){
            ultimaBarra = StartCoroutine (MostrarBarra(delay));      //Empieza el timer en donde llega a 0 y se apaga
        }else{
            barraDeSalud.SetActive(false);
        }
    }

    /// <summary>
    /// Restores full health, spawn position, facing, starting state and both tags, which lets the
    /// death block in Update fire again later.
    /// </summary>
    public void Revivir()
    {
        animator.Play("Idle");
        vidaActual = vidaMaxima;
        transform.position = posicionInicial;
        transform.localScale = orientacionInicial;
        estado = estadoInicial;
        gameObject.tag = "Enemy";
        cajaDeContacto.tag = "Enemy";
    }

    /// <summary>
    /// Shows the bar, then hides it after `time` seconds unless a new hit stops this coroutine
    /// first.
    /// </summary>
    public IEnumerator MostrarBarra(float time){
        barraDeSalud.SetActive(true);
        yield return new WaitForSeconds(time);
        barraDeSalud.SetActive(false);
    }

    /// <summary>
    /// Clears the balloon, shows it and writes the speaker name from the nombre index. A dialogue
    /// speed of 0 shows the full line at once. Otherwise the line is typed one character per
    /// velocidadDeDialogos seconds, so "Hola" at 0.05 takes about 0.2 s.
    /// </summary>
    public void Hablar(int indiceDelDialogo){
        gm = GameObject.Find("Game Master").GetComponent<GameMaster>();
        indiceGlobal = indiceDelDialogo;
        hablando = true;

        string dialogoATipear = gm.dialogos.lista[indiceDelDialogo].textoDelDialogo;
        
        dialogo.GetComponent<TextMeshProUGUI>().text = "";

        globoDeDialogo.SetActive(true);

        locutor.GetComponent<TextMeshProUGUI>().text = gm.nombres.lista[(int)nombre].nombre;

        if(gm.velocidadDeDialogos == 0){
            dialogo.GetComponent<TextMeshProUGUI>().text = gm.dialogos.lista[indiceGlobal].textoDelDialogo;
            hablando = false;
        }else{
            ultimoDialogo = StartCoroutine(Escribir(gm.velocidadDeDialogos, dialogoATipear));
        }
    }

    public void NoHablar(){
        globoDeDialogo.SetActive(false);
    }

    /// <summary>
    /// Appends one character per step and clears hablando only after the last character.
    /// </summary>
    IEnumerator Escribir(float s, string frase){
        foreach (char caracter in frase.ToCharArray()){
            TextMeshProUGUI textoTMP = dialogo.GetComponent<TextMeshProUGUI>();
            textoTMP.text += caracter;
            yield return new WaitForSeconds(s);
        }
        hablando = false;
    }

    /// <summary>
    /// Update calls this only while hablando, which is true only while Escribir runs, so
    /// ultimoDialogo refers to that typing coroutine.
    /// </summary>
    private void CompletarDialogo(){
        gm = GameObject.Find("Game Master").GetComponent<GameMaster>();
        StopCoroutine(ultimoDialogo);
        dialogo.GetComponent<TextMeshProUGUI>().text = gm.dialogos.lista[indiceGlobal].textoDelDialogo;
        hablando = false;
    }

    /// <summary>
    /// Patrol endpoints are drawn from the current position, and only while in Deambulando. Hostile
    /// characters also draw the rays and the four area boxes, and other NPCs draw only the rays.
    /// </summary>
    protected void OnDrawGizmosSelected() {

        if(estado == Estados.Deambulando){
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(new Vector3(transform.position.x + distanciaDerecha, transform.position.y, 0f),0.25f);
            Gizmos.DrawWireSphere(new Vector3(transform.position.x - distanciaIzquierda, transform.position.y, 0f),0.25f);
        }

        Gizmos.color = Color.white;
        Gizmos.DrawWireCube(pies.position, radioDePies);

        if(hostil){

            Gizmos.color = Color.magenta;
            Gizmos.DrawRay(detectorSuelo.position, finDetectorSuelo);
            Gizmos.DrawRay(detectorSaltoB.position, finSaltoB * transform.localScale.x);
            Gizmos.DrawRay(detectorSaltoM.position, finSaltoM * transform.localScale.x);
            Gizmos.DrawRay(detectorSueloA.position, finSaltoA * transform.localScale.x);

            // Colours: red is the attack area, magenta the no-attack area, yellow the aggro area
            // and green the chase area.
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(transform.position, areaDeDeteccion);
            
            Gizmos.color = Color.magenta;
            Gizmos.DrawWireCube(transform.position, areaDeNoDecteccion);

            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(transform.position, areaDeAggro);

            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(transform.position, areaDePersecucion);

            
            
        }else if(npc){
            Gizmos.color = Color.magenta;
            Gizmos.DrawRay(detectorSuelo.position, finDetectorSuelo);
            Gizmos.DrawRay(detectorSaltoB.position, finSaltoB * transform.localScale.x);
            Gizmos.DrawRay(detectorSaltoM.position, finSaltoM * transform.localScale.x);
            Gizmos.DrawRay(detectorSueloA.position, finSaltoA * transform.localScale.x);

        }

    }
}
