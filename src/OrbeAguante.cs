/*
 * Drives an orb's Animator from the player's magic: every frame the "value" float is set to
 * magiaActual from the Estadisticas on the object named Licarion.
 */
using UnityEngine;

public class OrbeAguante : MonoBehaviour
{
    float time;
    Animator animator;
    Estadisticas player;

    private void Start()
    {
        animator = GetComponent<Animator>();
        player = GameObject.Find("Licarion").GetComponent<Estadisticas>();
    }

    private void Update()
    {
        time = Time.deltaTime;
        animator.SetFloat("value", player.magiaActual);
    }

    public void ResetTime() { time = 0; }
}
