/*
 * Serializable record that groups an AudioClip with its tono and volumen values, so it can be
 * edited in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class Sonido
{
    public AudioClip clip;
    public float tono;
    public float volumen;
}
