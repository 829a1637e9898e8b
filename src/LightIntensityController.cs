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
        
        // Intensity equals Value, in 0..1.
        _light.intensity = Value;
    }
}
