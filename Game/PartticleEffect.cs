/*
 * Destroys its GameObject once the time accumulated since Start reaches the particle system's main
 * duration, checked every frame.
 */
using UnityEngine;

public class PartticleEffect : MonoBehaviour
{
    float life;
    float time;
    // Use this for initialization
    void Start()
    {
        time = 0.0f;
        life = gameObject.GetComponent<ParticleSystem>().main.duration;
    }

    void Update()
    {
        time += Time.deltaTime;
        if (time >= life)
        {
            Destroy(gameObject);
        }
    }
}
