/*
 * Tracks an enemy's health and draws it on a health bar that appears when the enemy is hit. The
 * bar appears on a hit and hides again after delay seconds without further hits. Every frame the
 * bar is scaled to the health fraction, and the reflejo image eases toward that fraction. Touching
 * the player hurts it through Estadisticas.TakeDamage with this enemy's damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Enemigo : MonoBehaviour
{

    public float damage = .2f;
    public int maxHealth = 120;
    public int currentHealth;
    public GameObject barraDeSalud;
    public Image barra;
    public Image reflejo;
    public float animSpeed;
    public float delay;

    private Player player;
    private Animator animatior;

    // Start is called before the first frame update
    void Start()
    {
        animatior = GetComponent<Animator>();
        currentHealth = maxHealth;
        barraDeSalud.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        //float de conversión para la barra de vida
        float tempSalud = (currentHealth * 100) / maxHealth;
        //crear Vector3
        Vector3 scaleValue = new Vector3(tempSalud / 100, barra.transform.localScale.y, barra.transform.localScale.z);
        // The fraction is computed in integer percent before the float division. For example, 90
        // of 120 gives 9000 / 120 = 75, so the scale is 0.75. With 119 of 120 the result is cut
        // down to 99, so the scale is 0.99.
        barra.transform.localScale = scaleValue;
        // reflejo moves at most animSpeed scale units per second, so it lags behind the bar and
        // shows the recent loss.
        reflejo.transform.localScale = Vector3.MoveTowards(reflejo.transform.localScale, scaleValue, animSpeed * Time.deltaTime);
    }

    public void TakeDamage(int damage)
    {
        // Cancelling the earlier HideHealth restarts the countdown, so the bar stays visible for a
        // full delay after the latest hit.
        StopAllCoroutines();
        barraDeSalud.SetActive(true);

        //Reducir la salud del enemigo (ataque ligero del player)
        currentHealth -= damage;

        //reproducir animación del reflejo
        barra.GetComponent<Animator>().Play("reflex");
        StartCoroutine(HideHealth(delay));
        //reproducir animacion de recibir daño
        animatior.Play("Damage");
        
        //comprobar si la salud esta por debajo de 0
        if (currentHealth <= 0)
        {
            // The parameter damage is what gets subtracted here, not the field of the same name.
            // Any hit that leaves health at or below 0 destroys the enemy.
            Destroy(gameObject);
        }
    }

    public IEnumerator HideHealth(float time)
    {
        yield return new WaitForSeconds(time);
        barraDeSalud.SetActive(false);
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
 
        if (col.gameObject.tag == "Player")
        {
            player = GameObject.Find("Licarion").GetComponent<Player>();
            player.GetComponent<Estadisticas>().TakeDamage(damage, true, false, player.transform.position, transform.position);
        }
    }
}
