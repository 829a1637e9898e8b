/*
 * Scales an AudioSource's volume and pitch from MotionManager's speed every frame.
 */
using UnityEngine;

public class SoundMotion : MonoBehaviour
{
    public AudioSource audioSource;
    
    public float volume;
    
    public float defaultVolume = 1.0f;
    public float speedMultiplier = 2.0f;

    public float defaultPitch = 1.0f;
    public float maxPitchOffset = 0.5f;

    public AnimationCurve pitchSpeedCurve;
       
    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
        float speedBoost = speedMultiplier - 1.0f;
        speedBoost = speedBoost * MotionManager.instance.speed / 50.0f;
        // With speedMultiplier 2 and speed 25, volumeScale is 1 + 1·25/50 = 1.5.
        float volumeScale = 1.0f + speedBoost;

        audioSource.volume = defaultVolume * volume * volumeScale;

        // A speed of 100 or more reads the curve at 1. A zero maxPitchOffset leaves pitch as it
        // is.
        if (maxPitchOffset != 0.0f)
            audioSource.pitch = defaultPitch + pitchSpeedCurve.Evaluate(Mathf.Clamp01(MotionManager.instance.speed / 100.0f)) * maxPitchOffset;
    }
}
