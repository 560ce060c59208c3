using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroySound : MonoBehaviour
{
    AudioSource audioSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        StartCoroutine(DestruirSonido(audioSource.clip.length));
    }

    IEnumerator DestruirSonido(float s) //El AudioSource debe esperar a que termine el clip
    {
        yield return new WaitForSeconds(s);
        Destroy(gameObject);
    }
}
