/*
 * Scrolls a RawImage background by offsetting its uvRect according to the camera's position,
 * giving a parallax effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class fondo : MonoBehaviour
{
    public GameObject camara;
    RawImage rim;

    void Start()
    {
        rim = GetComponent<RawImage>();
    }

    void Update()
    {


        // Example: a camera at x=50 offsets the texture by 0.5. The y offset hits its ±0.05 clamp
        // once the camera passes y=±20.
        float x = camara.transform.position.x * 0.01f;
        float y = camara.transform.position.y * 0.0025f;

        y = Mathf.Clamp (y, -0.05f, 0.05f);

        rim.uvRect = new Rect (x, y, 1f, 1f);
    }
}
