/*
 * Moves the menu boat toward the target at speed units per second. When its x reaches or passes
 * the target's x, it jumps back to its start position, which makes a leftward crossing loop
 * forever.
 */
using UnityEngine;

public class BarquitoMenu : MonoBehaviour
{
    public float speed;
    public GameObject target;
    private Vector3 startPosition;
    private Rigidbody2D rb2d;

    void Start()
    {
        startPosition = transform.position;
    }

    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, target.transform.position, speed * Time.deltaTime);
        if(transform.position.x <= target.transform.position.x)
        {
            transform.position = startPosition;
        }
    }
}
