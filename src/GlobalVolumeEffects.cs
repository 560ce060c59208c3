/*
 * Caches the player, and holds fields for URP colour adjustments and vignette. Its coroutine
 * raises saturation step by step until it reaches 0.4.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class GlobalVolumeEffects : MonoBehaviour
{
    private Volume volume;
    private ColorAdjustments colorAd;
    private Vignette vignette;
    private Coroutine ultimoVolume;
    private Player player;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Being a do-while, the loop always applies at least one 0.05 step. From 0 it takes roughly
    /// eight steps, about 0.2 s, to reach 0.4.
    /// </summary>
    IEnumerator BajarSaturacion()
    {
        do
        {
            colorAd.saturation.value += 0.05f;
            yield return new WaitForSeconds(0.025f);
        } while (colorAd.saturation.value < 0.4f);

    }

}
