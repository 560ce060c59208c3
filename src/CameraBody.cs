/*
 * Caches the Animator into a public field that other scripts can read.
 */
using UnityEngine;

public class CameraBody : MonoBehaviour
{
    public Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        
    }
}
