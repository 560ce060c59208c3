/*
 * Casts two magic skills from key presses, CuracionDemeter and LanzaDeAtenea. Each cast spends one
 * point of magiaActual and puts the Player in the Skill state, and the CancelSkill coroutine sets
 * it back to Quieto after a delay. No cast starts while the player is already in Skill or has no
 * magic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skills : MonoBehaviour
{
    [Header("Skill de Atenea")]
    [SerializeField] private GameObject lanza;
    [SerializeField] private Transform origenLanza;
    [SerializeField] private Material materialBase;
    [SerializeField] private Material materialAnimacion;
    Player player;
    Estadisticas estadisticas;
    GodsFavors gods;

    SpriteRenderer spriteRenderer;
    Animator animator;

    private void Start()
    {
        player = GetComponent<Player>();
        estadisticas = GetComponent<Estadisticas>();
        gods = GetComponent<GodsFavors>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        if(player.nuevoEstado == Player.PlayerState.Skill) return;
        if(estadisticas.magiaActual <= 0) return;

        if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            CuracionDemeter();
            return;
        }

        if(Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Joystick1Button5))
        {
            LanzaDeAtenea();
        }
    }

    private void CuracionDemeter()
    {
        // Nothing is spent at full health or with no Demeter favor. The heal equals the favor
        // level, clamped to saludMax: 4 of 5 health with favor 3 gives 5. A favor above 3 matches
        // no case and heals nothing.
        if(estadisticas.saludActual == estadisticas.saludMax) return;
        if(gods.favorDemeter < 1) return;
        player.nuevoEstado = Player.PlayerState.Skill;
        estadisticas.magiaActual--;
        StartCoroutine(CancelSkill(0f));
        switch (gods.favorDemeter)
        {
            case 1:
                estadisticas.saludActual  = Mathf.Clamp(estadisticas.saludActual + 1, 0, estadisticas.saludMax);
                break;
            case 2:
                estadisticas.saludActual  = Mathf.Clamp(estadisticas.saludActual + 2, 0,  estadisticas.saludMax);
                break;
            case 3:
                estadisticas.saludActual  = Mathf.Clamp(estadisticas.saludActual + 3, 0,  estadisticas.saludMax);
                break;
        }

        
    }

    

    private void LanzaDeAtenea()
    {
        if(gods.favorAtenea < 1) return;
        player.nuevoEstado = Player.PlayerState.Skill;
        estadisticas.magiaActual--;
        animator.Play("Skill_Atenea");
        // The spear animation gets 0.5 s before Quieto is set again; the spear itself appears only
        // when CrearLanza is called.
        StartCoroutine(CancelSkill(.5f));

    }
    
    /// <summary>
    /// Spawns the lanza prefab at origenLanza with no rotation.
    /// </summary>
    public void CrearLanza()
    {
        Instantiate(lanza, origenLanza.position, Quaternion.identity);
    }

    private IEnumerator CancelSkill(float s)
    {
        yield return new WaitForSeconds(s);
        player.nuevoEstado = Player.PlayerState.Quieto;
    }


 
}
