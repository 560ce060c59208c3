/*
 * Copies the player's favorAtenea value from GodsFavors into this object's Animator integer "Born"
 * every frame, so the shield animation follows the favour level.
 */
using UnityEngine;

public class EscudoVacio : MonoBehaviour
{

    protected GodsFavors gods;
    protected Player player;
    protected Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        gods = GameObject.FindGameObjectWithTag("Player").GetComponent<GodsFavors>();
        animator = GetComponent<Animator>();
    }

    protected void Update()
    {
        animator.SetInteger("Born", gods.favorAtenea);
    }

}
