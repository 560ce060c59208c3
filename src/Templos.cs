/*
 * Controls a temple. Refresh skins it from dios (sprite, material, light colour and particle
 * materials). Each frame, Update decides whether the player is in range to see the prompt button.
 * Pressing E or gm.up locks the player in prayer; 0.21 seconds later Iniciar swaps the particles,
 * zooms and shakes the camera, and starts Extraer, which sets explosion after tiempoDeExtraccion.
 * The next in-range frame plays the burst, marks the temple vacio, unlocks the god's favour and
 * runs Mensaje, which shows the ability text and then frees the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class Templos : MonoBehaviour
{   public enum Dios
    {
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
        Zeus
    }

    [Header("Nombre del Dios")]
    [SerializeField] Dios dios;
    [SerializeField] int nivel;
    int indiceHabilidad;

    [Header("Skins")]
    [SerializeField] SpriteRenderer sr;
    [SerializeField] Sprite[] sprites;
    [SerializeField] Sprite[] sprites_vacio;

    [Header("Interfaz del Templo")]
    [SerializeField] GameObject boton;

    [Header("Tiempo de extraccion")]
    [SerializeField] float tiempoDeExtraccion;

    [Header("Materials (Effecto Glow)")]
    [SerializeField] Material material;
    [SerializeField] Material[] materiales;
    [SerializeField] Material[] particulas;

    [Header("Luces")]
    [SerializeField] GameObject luz;
    [SerializeField] Color[] coloresDeLuces;


    [Header("Sistemas de Particulas")]
    [SerializeField] ParticleSystem psystem1;
    [SerializeField] ParticleSystem psystem2;
    [SerializeField] ParticleSystem psystem3;

    [SerializeField] ParticleSystemRenderer ps1;
    [SerializeField] ParticleSystemRenderer ps2;
    [SerializeField] ParticleSystemRenderer ps3;

    [Header("Efecto Shake")]
    [SerializeField] float cargaIntensidad;
    [SerializeField] float cargaDuracion;
    [SerializeField] float explosionIntensidad;
    [SerializeField] float explosionDuracion;


    /// <summary>
    /// Once true, the button stays hidden and Update only applies the empty look.
    /// </summary>
    [HideInInspector] public bool vacio; 



    GameMaster gm;
    CinemachineShake cmShake;
    CanvasController interfaz;
    Player player;

    bool canExtract;
    bool extrayendo;
    bool explosion;



    void Awake()
    {
        // Only psystem1 is left running at the start. psystem2 plays during extraction and
        // psystem3 plays at the burst.
        psystem2.Stop();
        psystem3.Stop();
    }

    void Start()
    {
        gm = GameObject.Find("Game Master").GetComponent<GameMaster>();
        interfaz = GameObject.Find("CanvasController").GetComponent<CanvasController>();
        cmShake = GameObject.Find("CM vcam1").GetComponent<CinemachineShake>();

        player = GameObject.FindWithTag("Player").GetComponent<Player>();

        
        //SEGUN EL NIVEL JUEGA CON LA HABILIDAD DE UN DIOS
        if(nivel == 1)
        {
            indiceHabilidad = (int)dios;
        }
        else if (nivel == 2)
        {
            // Abilities are laid out in blocks of 12, one block per level. For example, level 2
            // with Hermes (2) gives index 14. A level other than 1 to 3 leaves the index at 0.
            indiceHabilidad = (int)dios + 12;
        }
        else if (nivel == 3)
        {
            indiceHabilidad = (int)dios + 24;
        }



        Refresh();

        extrayendo = false;
        explosion = false;
        canExtract = false;

    }

    void Update()
    {
        // The player must be 0.7 to 2.5 units away horizontally, on either side, and within 1.5
        // units vertically. Example: an offset of (1.0, 0.5) is in range, while (0.5, 0) is too
        // close.
        if(Mathf.Abs(player.transform.position.x - transform.position.x) <= 2.5f && //Distancia horizontal
           Mathf.Abs(player.transform.position.x - transform.position.x) >= 0.7f && Mathf.Abs(player.transform.position.y - transform.position.y) <= 1.5f) //Distancia vertical
        {
            canExtract = true;
        }
        else
        {
            canExtract = false;
        }

        boton.SetActive(canExtract && !vacio && !extrayendo);

        // Because of this return, the explosion and the empty look are only processed while the
        // player is in range.
        if(!canExtract) return;

        //Si el Templo tiene dios
        if (!vacio)
        {
            //No explota
            if (!explosion)
            {
                //Comienza a extraer el favor del dios
                if ((Input.GetKeyDown(KeyCode.E) || gm.up) && !extrayendo)
                {
                    extrayendo = true;
                    BloquearJugador();
                    // The extrayendo flag blocks a second start while this delayed Iniciar call is
                    // pending.
                    Invoke("Iniciar", 0.21f);
                }
            }//Explota (Desbloqueo el Favor del dios)
            else        
            {
                // Setting vacio in this branch makes the next frames take the empty branch, so the
                // burst, favour unlock and Mensaje run only once.
                if (!psystem3.isPlaying) 
                {
                    psystem3.Play();
                    vacio = true;
                }


                cmShake.Alejar();
                cmShake.StopShake(cargaIntensidad);
                cmShake.Shake(explosionIntensidad, explosionDuracion);

                psystem1.Stop();
                psystem2.Stop();


                player.GetComponent<GodsFavors>().GodEncounter(dios.ToString());//Desbloqueo el favor del dios

                StartCoroutine(Mensaje());//Muestro la hablidad del favor del dios
            }
        }
        else //Si esta vacio el templo
        {
            // The empty look is reapplied on every in-range frame. Its sprite comes from
            // sprites_vacio at the god's index.
            GetComponent<Renderer>().material = material;
            luz.GetComponent<UnityEngine.Experimental.Rendering.Universal.Light2D>().intensity = 0;
            sr.sprite = sprites_vacio[(int)dios];
        }



        
    }


    void Iniciar()
    {
        psystem1.Stop();
        if(!psystem3.isPlaying) psystem2.Play();
        // Extraer is started by name, with tiempoDeExtraccion as its wait in seconds.
        StartCoroutine("Extraer", tiempoDeExtraccion);
        cmShake.Shake(cargaIntensidad, cargaDuracion);
        cmShake.Acercar();
    }

    IEnumerator Mensaje()
    {
        yield return new WaitForSeconds(1.2f);

        // The panel image is chosen by dios, and the text is chosen by the level-adjusted
        // indiceHabilidad.
        interfaz.ShowPanel((int)dios, gm.habilidades.lista[indiceHabilidad].textoDeHabilidad , true);

        yield return new WaitForSeconds(3f);

        interfaz.ClosePanel();

        yield return new WaitForSeconds(0.5f);

        // The player stays locked for about 4.7 seconds in total: 1.2 seconds, plus 3 seconds with
        // the panel shown, plus 0.5 seconds.
        DesbloquearJugador();
    }

    void BloquearJugador()
    {
        player.Rezar(transform.position.x);
    }

    void DesbloquearJugador()
    {
        player.DejarDeRezar();
    }

    IEnumerator Extraer(float s) //El jugador debe quedarse quieto en un lapso de tiempo
    {
        yield return new WaitForSeconds(s);

        explosion = true;
    }


    //Actualizar dependiendo del Dios y la Isla
    public void Refresh()
    {
        boton.SetActive(false);
        // Every visual is taken from dios here, so calling Refresh again after changing dios
        // reskins the temple. It also renames the object, for example to "Templo de Ares".
        GetComponent<Renderer>().material = materiales[(int)dios];

        luz.GetComponent<UnityEngine.Experimental.Rendering.Universal.Light2D>().color = coloresDeLuces[(int)dios];        
        sr.sprite = sprites[(int)dios];

        ps1.material = particulas[(int)dios];
        ps2.material = particulas[(int)dios];
        ps3.material = particulas[(int)dios];

        gameObject.name = "Templo de " + dios;


    }
}
