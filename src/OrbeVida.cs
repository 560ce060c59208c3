/*
 * Mirrors the player's current health into the orb Animator's "Ids" float every frame, reading
 * Estadisticas from the object named Licarion.
 */
using UnityEngine;

public class OrbeVida : MonoBehaviour
{
    Animator animator;
    Estadisticas player;
    private void Start()
    {
        animator = GetComponent<Animator>();
        player = GameObject.Find("Licarion").GetComponent<Estadisticas>();
    }

    private void Update()
    {
        animator.SetFloat("Ids", player.saludActual);
    }
}
