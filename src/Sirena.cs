/*
 * Moves the object toward the Player-tagged object at 3 units per second. A coroutine refreshes
 * the target only every 0.2 seconds, so the object chases the player's recent position rather than
 * the live one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sirena : MonoBehaviour
{

    private Vector3 target;
    private GameObject player;
    void Start()
    {
        player = GameObject.FindWithTag("Player");
        StartCoroutine(ActualizarTarget());
    }

    void Update()
    {
        // Until the first refresh, target is the zero vector, so for 0.2 seconds the object heads
        // toward the world origin.
        transform.position = Vector3.MoveTowards(transform.position, target, 3f * Time.deltaTime);
    }

    IEnumerator ActualizarTarget(){
        while(true){
            yield return new WaitForSeconds(0.2f);
            target = player.transform.position;
        }
    }
}
