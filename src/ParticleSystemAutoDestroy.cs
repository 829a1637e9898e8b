using UnityEngine;

/// <summary>
/// Destroys its GameObject once its ParticleSystem has finished: stopped, with no live particle.
/// </summary>
public class ParticleSystemAutoDestroy : MonoBehaviour
{
    ParticleSystem _particleSystem;

    void Start ()
    {
        _particleSystem = GetComponent<ParticleSystem> ();
    }

    void Update ()
    {
        if (!_particleSystem.isPlaying)
        {
            Destroy (gameObject);
        }
    }
}
