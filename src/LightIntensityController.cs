using UnityEngine;

public class LightIntensityController : BaseMotion
{
    public float MinValue;
    public float MaxValue;

    Light _light;

    void Start ()
    {
        _light = GetComponent<Light> ();
    }

    void Update ()
    {
        BaseMotion_Update ();
        
        // Linear blend between the two intensities: Value 0.5 gives their midpoint.
        _light.intensity = MinValue + (MaxValue - MinValue) * Value;
    }
}
