/*
 * Plays the attached particle system on start and destroys the whole object after two seconds of
 * scaled game time.
 */
using UnityEngine;

public class GenericPS : MonoBehaviour
{
    private ParticleSystem ps;
    private float time;
    // Start is called before the first frame update
    void Start()
    {
        ps = GetComponent<ParticleSystem>();
        ps.Play();
        time = 0;
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        if (time >= 2) Destroy(this.gameObject);
    }
}
