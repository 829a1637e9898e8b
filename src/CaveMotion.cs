/*
 * Tints the stalagmites from MotionManager's normalized value. x shifts the hue by half a turn and
 * wraps, so 0.7 becomes 1.2, then 0.2, which is 72 degrees. Intensity is 0.8 plus 0.4·y.
 */
using UnityEngine;

public class CaveMotion : BaseMotion
{
    public Renderer Stalagmites;

    Material _stalagmiteMaterial;

    void Start ()
    {
        _stalagmiteMaterial = Stalagmites.material;
    }

    void Update ()
    {
        var v = MotionManager.instance.normalizedValue;

        float hue = v.x + 0.5f;
        if (hue > 1) { hue -= 1; }

        _stalagmiteMaterial.SetFloat ("_Hue", hue * 360);
        _stalagmiteMaterial.SetFloat ("_IntensityMultiplier", 0.8f + 0.4f * v.y);
    }
}
