/*
 * Plays an orb's fill and drain animations from a player stat. Each frame it reads health or
 * magic, chosen by tipo, from the object named Licarion and compares it with valorRequerido,
 * starting a clip only from specific resting states.
 */
using UnityEngine;

public class Orbes : MonoBehaviour
{

    [SerializeField] Tipo tipo;
    [SerializeField] int valorRequerido;
    Animator animator;

    Estadisticas player;
    int valorDeReferecia;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        player = GameObject.Find("Licarion").GetComponent<Estadisticas>();
        
        if(tipo == Tipo.Vida) valorDeReferecia = player.saludActual;
        else valorDeReferecia = player.magiaActual;
        
    }

    // Update is called once per frame
    void Update()
    {
        
        if(tipo == Tipo.Vida) valorDeReferecia = player.saludActual;
        else valorDeReferecia = player.magiaActual;
        

        // Above the threshold the orb fills: StandBy goes to Generar and Disminuir goes to
        // Restablecer. Example: valorRequerido 2 and health 3 fills it, and health 2 drains it.
        if (valorDeReferecia > valorRequerido) {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("StandBy"))
            {
                animator.Play("Generar");
            }
            else if(animator.GetCurrentAnimatorStateInfo(0).IsName("Disminuir"))
            {
                animator.Play("Restablecer");
            } 
        }
    
        else if(valorDeReferecia <= valorRequerido)
        {
            // At or below the threshold only Reposo starts the drain, so a clip already playing is
            // not restarted every frame.
            if(animator.GetCurrentAnimatorStateInfo(0).IsName("Reposo"))
            {
                animator.Play("Disminuir");
            }
        }




    }

    public enum Tipo
    {
        Vida,
        Magia
        
    }
}
