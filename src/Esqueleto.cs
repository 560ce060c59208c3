/*
 * Acts on the attack flag shared through Characters: when the flag is set, the skeleton stops,
 * plays its attack clip and switches its state to Atacando.
 */
using UnityEngine;

public class Esqueleto : MonoBehaviour
{
    private Characters character;

    void Start()
    {
        character = GetComponent<Characters>();
    }

    void Update()
    {
        if (character.ejecutarAtaque)
        {
            // The flag is cleared first, so each time it is set the attack starts only once rather
            // than restarting every frame.
            character.ejecutarAtaque = false;
            // Codigo de ataque
            character.Frenar();
            character.animator.Play("Ataque Enemigo 1");
            character.estado = Characters.Estados.Atacando;
        }
    }

}
