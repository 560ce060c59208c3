/*
 * Makes the edge collider a trigger while the Up arrow is held, so bodies pass through it, and
 * solid otherwise.
 */
using UnityEngine;

public class ControlColision : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            GetComponent<EdgeCollider2D>().isTrigger = true;
        }
        else
        {
            GetComponent<EdgeCollider2D>().isTrigger = false;
        }
    }
}
