/*
 * Caches the ParticleSystem on this object in Start and plays it when asked.
 */
using UnityEngine;

public class ExplosionParticleEmitter : MonoBehaviour
{
    private ParticleSystem particleSystem;

    void Start()
    {
        particleSystem = GetComponent<ParticleSystem>();
    }

    public void Play()
    {
        this.particleSystem.Play();
    }
}
