/*
 * Caches the ParticleSystem on this object in Start and plays it on request.
 */
using UnityEngine;

public class DamageParticleEmitter : MonoBehaviour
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
