/*
 * Plays a one-off sound at a position. It creates a GameObject, adds an AudioSource set up from
 * the Sonido's clip and volume, and adds DestroySound, which removes the object after the clip's
 * length.
 */
using UnityEngine;

public static class SoundManager 
{
    public static void CrearSonido(Sonido sound, Vector3 posicion, bool tonoVariable)
    {
        GameObject soundObject = new GameObject("Sonido");
        AudioSource audioSource = soundObject.AddComponent<AudioSource>();
        soundObject.transform.position = posicion;
        audioSource.clip = sound.clip;
        if(tonoVariable)
        {
            // A variable pitch falls in the range 0.9 to 1.1. Otherwise the Sonido's own tono is
            // used.
            audioSource.pitch = 1 + Random.Range(-0.1f, 0.1f);
        } else {
            audioSource.pitch = sound.tono;
        }

        audioSource.volume = sound.volumen;
        audioSource.Play();
        soundObject.AddComponent<DestroySound>();
    }
}
