/*
 * Shows the keyboard sprite, sprites[0], when no joystick is listed or the first name is empty,
 * and the gamepad sprite, sprites[1], otherwise. It checks again every frame and needs at least
 * two sprites.
 */
using UnityEngine;

public class BotonDeTutorial : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    public Sprite[] sprites;
    

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (Input.GetJoystickNames().Length == 0 || Input.GetJoystickNames()[0] =="")
        {
            spriteRenderer.sprite = sprites[0];
        }
        else
        {
            spriteRenderer.sprite = sprites[1];
        }
    }
}
