/*
 * Makes a Characters enemy teleport beside the player. While it is chasing and the player is
 * grounded, it stops, hides its health bar, plays "Dead" and clears its tag. After one second it
 * reappears espacio units past the player, restores the "Enemy" tag and resumes chasing.
 * canTeleport is cleared when a teleport starts and set again after cooldown seconds. Separately,
 * efectoMuerte is spawned once when the state becomes Muerto.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Teleport_Fantasma : MonoBehaviour
{
   private Characters character;
   private Player player;
   private SpriteRenderer sr;

    [SerializeField] private float espacio = 1.5f;
    [SerializeField] private float cooldown = 1.5f;

    [SerializeField] private GameObject efectoTeleport;
    [SerializeField] private GameObject efectoMuerte;

    [SerializeField] private Color colorA;
    [SerializeField] private Color colorB;

    private Vector3 destino;
    private bool canTeleport;
    /// <summary>
    /// Makes sure the death effect is spawned once, not every frame while the enemy is dead.
    /// </summary>
    private bool primerEfecto;


   private void Start() 
   {
        sr = GetComponent<SpriteRenderer>();
        character = GetComponent<Characters>();
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();

        canTeleport = true;
        primerEfecto = true;
   }

   private void Update() 
   {
        if(canTeleport && character.estado == Characters.Estados.Persiguiendo && player.detectaSuelo)
        {
            // Cleared first so that later frames cannot start another teleport while the coroutine
            // is still waiting.
            canTeleport = false;

            character.estado = Characters.Estados.Stop;
            character.barraDeSalud.SetActive(false);

            Instantiate(efectoTeleport, transform.position, Quaternion.identity);

            character.animator.Play("Dead");

            gameObject.tag = "Untagged";

            StartCoroutine(Teleport());
        }
        
        if(character.estado == Characters.Estados.Muerto && primerEfecto)
        {
            primerEfecto = false;
            Instantiate(efectoMuerte, transform.position, Quaternion.identity);
        }

   }

   private IEnumerator Teleport()
   {

        yield return new WaitForSeconds(1f);

        // The enemy lands past the player, on the side away from where it started. Example: enemy
        // at x=0, player at x=4, espacio 1.5 gives a destination of 5.5.
        float dir = player.transform.position.x > this.transform.position.x ? espacio : -espacio;

        destino = player.transform.position + new Vector3(dir, 0f, 0f);

        this.transform.position = destino; 

        Instantiate(efectoTeleport, this.transform.position, Quaternion.identity);
        
        this.gameObject.tag = "Enemy";
        character.estado = Characters.Estados.Persiguiendo;

        // The cooldown only starts after the reappearance, so teleports are at least 1 second plus
        // cooldown apart.
        StartCoroutine(TeleportCoolDown());

   }
   private IEnumerator TeleportCoolDown()
   {
        yield return new WaitForSeconds (cooldown);
        canTeleport = true;
   }
}
