/*
 * Drives the Cinemachine virtual camera in three ways: it chooses the lens size and zoom clip
 * names from the screen height, plays zoom clips on the camera's Animator, and shakes the view by
 * setting the Perlin noise amplitude. Start must run before any other method, because every public
 * method uses the cached perlin component, the animator or the clip names it sets. CancelarZoom
 * and ReactivarZoom switch between the zoom clips partway through, starting the new clip at the
 * mirror point of the current one. Shake keeps its coroutine in ultimoShake so that StopShake can
 * cut it short.
 */
using Cinemachine;
using System.Collections;
using UnityEngine;

public class CinemachineShake : MonoBehaviour
{
    private CinemachineVirtualCamera cvc;
    private CinemachineBasicMultiChannelPerlin perlin;
    private Coroutine ultimoShake;

    // Zoom
    private string ZoomIn;
    private string ZoomOut;
    [HideInInspector]
    public Animator animator;

    void Start()
    {
        cvc = GetComponent<CinemachineVirtualCamera>();
        perlin = cvc.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        animator = GetComponent<Animator>();

        // Ajuste de la animacion del zoom segun resolucion
        if(Screen.height == 1080)
        {
            cvc.m_Lens.OrthographicSize = 8.4375f;
            ZoomIn = "ZoomIn";
            ZoomOut = "ZoomOut";
            animator.Play("StandBy");
        }
        else
        {
            cvc.m_Lens.OrthographicSize = 6;
            ZoomIn = "ZoomIn 768";
            ZoomOut = "ZoomOut 768";
            animator.Play("StandBy 768");
        }
    }

    public void Acercar()
    {
        animator.Play(ZoomIn);
    }

    public void CancelarZoom()
    {
        float normalizedTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime; // normalizedTime between 0 - 1
        if (normalizedTime > 1.0f) normalizedTime = 1.0f;

        float clipLength = animator.GetCurrentAnimatorStateInfo(0).length;
        // Example: at 0.25 of a 2 s clip, the new clip starts at 2 - 0.5 = 1.5 s. A finished clip
        // is clamped to 1 and gives 0, so the other clip starts from its beginning.
        float time = clipLength - (normalizedTime * clipLength);
        animator.PlayInFixedTime(ZoomOut, 0, time);
    }

    public void ReactivarZoom()
    {
        float normalizedTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime; // normalizedTime between 0 - 1
        if (normalizedTime > 1.0f) normalizedTime = 1.0f;

        float clipLength = animator.GetCurrentAnimatorStateInfo(0).length;
        float time = clipLength - (normalizedTime * clipLength);
        animator.PlayInFixedTime(ZoomIn, 0, time);
    }

    public void Alejar()
    {
        animator.Play(ZoomOut);
    }

    public void Shake(float intensity, float time)
    {
        if(ultimoShake != null) StopCoroutine(ultimoShake);
        ultimoShake = StartCoroutine(IniciarEfectoShake(intensity, time));
    }

    IEnumerator IniciarEfectoShake(float i, float s)
    {
        perlin.m_AmplitudeGain = i;
        yield return new WaitForSeconds(s);
        // Lerp with t equal to 1 returns its end value, so this sets the amplitude to 0 whatever i
        // is.
        perlin.m_AmplitudeGain = Mathf.Lerp(i, 0f, 1f);
    }

    public void StopShake(float intensity)
    {
        // Only the latest shake can be running: Shake stops the earlier one before it starts.
        StopCoroutine(ultimoShake);
        perlin.m_AmplitudeGain = Mathf.Lerp(intensity, 0f, 1f);
    }
}
