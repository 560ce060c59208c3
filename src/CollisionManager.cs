/*
 * Keeps the player's box collider shaped for crouching, falling or standing on every frame, and
 * turns trigger contacts into stat, ammo and enemy effects according to the other object's tag. It
 * reads pose and state from Player and writes through Estadisticas and Ataques, all fetched from
 * the same object in Start.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class CollisionManager : MonoBehaviour
{
    [Header("Tamaños del box collider segun situacion")]
    [SerializeField] Vector2 offset;
    [SerializeField] Vector2 size;
    [SerializeField] private Vector2 offset_agachado;
    [SerializeField] private Vector2 size_agachado;
    [SerializeField] private Vector2 offset_cayendo;
    [SerializeField] private Vector2 size_cayendo;

    Player player;
    Estadisticas estadisticas;
    Ataques ataques;
    BoxCollider2D bc2d;

    void Start()
    {
        player = GetComponent<Player>();
        estadisticas = GetComponent<Estadisticas>();
        ataques = GetComponent<Ataques>();
        bc2d = GetComponent<BoxCollider2D>();
    }

    void Update()
    {
        AdaptarCollider();
    }

    /// <summary>
    /// Crouching is checked first, so a player who is crouched while in the Caida state gets the
    /// crouch shape, not the falling shape.
    /// </summary>
    private void AdaptarCollider()
    {
        if(player.agachado)
        {
            bc2d.offset = offset_agachado;
            bc2d.size = size_agachado;
        }
        else if(player.nuevoEstado == Player.PlayerState.Caida)
        {
            bc2d.offset = offset_cayendo;
            bc2d.size = size_cayendo;
        }
        else 
        {
            bc2d.offset = offset;
            bc2d.size = size;
        }        
    }

    public void RevivirEnemigos()
    {
        GameObject[] enemigosMuertos = GameObject.FindGameObjectsWithTag("EnemyDead");
        foreach(GameObject enemigo in enemigosMuertos)
        {
            // La caja de contacto tambien lleva el tag EnemyDead, pero no es un personaje.
            if(enemigo.GetComponent<Characters>() != null) enemigo.GetComponent<Characters>().Revivir();
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        switch (collision.gameObject.tag)
        {
            // A Buff restores health, magic and arrows to their maxima and revives dead enemies;
            // the Buff object is not destroyed, so every new contact repeats the refill.
            case "Buff":
                estadisticas.Curar(estadisticas.saludMax);
                estadisticas.DarMagia(estadisticas.magiaMax);
                ataques.carcajActual = ataques.carcajMax;
                RevivirEnemigos();

                break;
            case "Municion":
                // Six arrows are added without clamping to carcajMax, so 10 arrows with a maximum
                // of 12 become 16.
                ataques.carcajActual +=6;
                Destroy(collision.gameObject);
                break;

            case "Plus Magia":
                // The pickup is consumed only when magic is below its maximum; at full magic it
                // stays in the scene for later.
                if(estadisticas.magiaActual < estadisticas.magiaMax)
                {
                    estadisticas.DarMagia(2);
                    Destroy(collision.gameObject);
                }
                break;

            case "Plus Salud":
                // Same rule as magic: at full health the pickup is left untouched.
                if(estadisticas.saludActual < estadisticas.saludMax)
                {
                    estadisticas.Curar(3);
                    Destroy(collision.gameObject);
                }
                break;

            case "Enemy":
                // Enemy contact passes trueDamage as true so blocking cannot absorb it, and both
                // positions are passed so the knockback pushes the player away from the enemy.
                estadisticas.TakeDamage(1f, true, true, transform.position, collision.transform.position);
                break;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        switch (collision.gameObject.tag)
        {
            case "Tutorial":  
                break;    
            case "Templo":
                break;
        }
    }

}
