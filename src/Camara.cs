/*
 * Sets the orthographic size to size768 only when the screen height is exactly 768, and to size
 * for every other height.
 */
using UnityEngine;

public class Camara : MonoBehaviour
{
    public float size768;
    public float size;

    void Start()
    {
        if (Screen.height == 768)
        {
            GetComponent<Camera>().orthographicSize = size768;
        }
        else
        {
            GetComponent<Camera>().orthographicSize = size;
        }

    }
}
