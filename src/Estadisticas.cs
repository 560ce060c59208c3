/*
 * Holds the player's health, magic and stamina, regenerates stamina by coroutine whenever the Fire
 * 2 block button is not held, and decides whether an incoming hit is blocked or taken. A taken hit
 * costs one health, plays the hit animation, asks Control for knockback and sets inmune. Update
 * also checks for death, which starts the game over transition and reloads scene 1. Start needs a
 * scene object named Transicion that carries an Animator.
 */
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine;

public class Estadisticas : MonoBehaviour
{
    [Header("Estadisticas del jugador")]
    public int saludActual;
    public int saludMax;
    public int magiaActual;
    public int magiaMax;
    public float aguanteActual;
    public float aguanteMax;
    float velocidadReal;

    [Header("Regeneracion de aguante")]
    [SerializeField] float indiceRegeneracion;
    [SerializeField] float delayRegeneracion;

    [Header("Efectos de sonido")]
    [SerializeField] Sonido[] sonidos;

    bool cubriendo;
    bool regenerando;
    bool interrumpido;
    [HideInInspector] public bool inmune;

    /// <summary>
    /// Handle of the running regeneration so a hit can stop it before starting a fresh, delayed
    /// one.
    /// </summary>
    Coroutine ultimaRegeneracion;

    //-----refer----
    private Vector3 start_position;  
    private Animator animator;
    
    private Player player;
    private Control control;
    private Animator transicion;

    void Start()
    {
        start_position = transform.position;
        animator = GetComponent<Animator>();
        player = GetComponent<Player>();
        control = GetComponent<Control>();

        velocidadReal = player.velocidad;

        transicion = GameObject.Find("Transicion").GetComponent<Animator>();
    }

    void Update()
    {  
        cubriendo = Input.GetButton("Fire 2");

        // Because regenerando stays true while a regeneration runs, only one is started at a time;
        // after blocking interrupted one, the next starts at once instead of waiting
        // delayRegeneracion.
        if(!cubriendo && !regenerando && aguanteActual < aguanteMax)
        {
            if (interrumpido)
            {
                ultimaRegeneracion = StartCoroutine(RegenerarAguante(0));
            }
            else
            {
                ultimaRegeneracion = StartCoroutine(RegenerarAguante(delayRegeneracion));
            }
        }

        if (aguanteActual == aguanteMax)
        {
            interrumpido = false;
        }

        CheckIsDead();
    }

    IEnumerator GameOver()
    {
        yield return new WaitForSeconds(0.245f);
        transicion.Play("Transicion GameOver");
    }

    IEnumerator RegenerarAguante(float s)
    {
        regenerando = true;
        yield return new WaitForSeconds(s);
        do
        {
            // With indiceRegeneracion 0.5 every 0.025 s stamina rises by 20 per second, and the
            // clamp stops it at aguanteMax.
            aguanteActual = Mathf.Clamp(aguanteActual + indiceRegeneracion, 0, aguanteMax);
            yield return new WaitForSeconds(0.025f);
            if (cubriendo)
            {
                interrumpido = true;
                regenerando = false;
                StopCoroutine(ultimaRegeneracion);
            }
        } while (aguanteActual < aguanteMax);
        regenerando = false;
    }

    public void TakeDamage(float damage, bool afectaAguante, bool trueDamage, Vector3 jugador, Vector3 hit)
    {
        if (inmune) return;
       
        // A block absorbs the hit only with stamina left and when it is not true damage;
        // afectaAguante decides whether stamina pays for it and whether regeneration restarts
        // after the full delay.
        if (cubriendo && aguanteActual > 0 && !trueDamage)
        {
            interrumpido = false;
            if (afectaAguante)
            {
                aguanteActual = Mathf.Clamp(aguanteActual - damage, 0, aguanteMax);

                if (regenerando)
                {
                    StopCoroutine(ultimaRegeneracion);
                }
                ultimaRegeneracion = StartCoroutine(RegenerarAguante(delayRegeneracion));
                SoundManager.CrearSonido(sonidos[0], transform.position, false);
            }
            else
            {
                SoundManager.CrearSonido(sonidos[1], transform.position, false);
            }
        }
        else if(cubriendo && aguanteActual <= 0 || !cubriendo || trueDamage)
        {
            SoundManager.CrearSonido(sonidos[2], transform.position, false);
            saludActual -= 1;
            player.nuevoEstado = Player.PlayerState.InDamage;
            animator.SetTrigger("Hit");
            animator.Play("Damage");
            control.Rebote(jugador, hit);
            // While inmune is set, every call returns at the first line until ResetInmune clears
            // it.
            inmune = true;
        }
    }

    IEnumerator StopTime()
    {
        yield return new WaitForSeconds(0.05f);
        Time.timeScale = 0.001f;
        yield return new WaitForSeconds(0.0005f);
        Time.timeScale = 1;
    }
      
    void ResetInmune()
    {
        inmune = false;
    }

    void ResetVelocidad()
    {
        player.nuevoEstado = Player.PlayerState.Quieto;
    }

    public void Curar(int bonus)
    {
        // The result is kept between 1 and saludMax.
        saludActual = Mathf.Clamp(saludActual + bonus, 1, saludMax);
    }

    public void DarMagia(int bonus)
    {
        magiaActual = Mathf.Clamp(magiaActual + bonus, 1, magiaMax);
    }
    public void CheckIsDead()
    {
        // After death saludActual is -2000, so this branch stops the death sequence from repeating
        // on every frame.
        if(saludActual < -1000)
        {
            return;
        }
         else if(saludActual <= 0)
        {
            player.vivo = false;
            saludActual = -2000;
            gameObject.tag = "Untagged";
            transicion.Play("Transicion GameOver");
            // The 3.5 s delay gives the transition time to play before scene build index 1 is
            // loaded.
            Invoke("ResetPosition", 3.5f);
        }
    }

    void ResetPosition()
    {
        SceneManager.LoadScene(1);
    }
}
