/*
 * This is the base for motion-driven components. Subclasses call BaseMotion_Update each frame to
 * refresh Value, a 0–1 factor they use to interpolate their own properties from the MotionManager
 * position along one chosen axis.
 */
using UnityEngine;

public class BaseMotion : MonoBehaviour
{
    public enum Axis { X, Y, Z };

    public float Value = 0;
    public Axis axisInfluencer;

    float _maxDistance = 0;

    public void BaseMotion_Update ()
    {
        if (MotionManager.instance.IsActive)
        {
            if (_maxDistance == 0)
            {
                _maxDistance = Vector3.Distance (Vector3.zero, _parseVectorForAxis (Vector3.one));
            }
            
            Vector3 v = MotionManager.instance.position;

            switch (axisInfluencer)
            {
                case Axis.X:
                    // Maps the axis value from the -1..1 range onto 0..1; for example, x = -0.2
                    // gives 0.4.
                    Value = (v.x + 1) / 2;
                    break;

                case Axis.Y:
                    Value = (v.y + 1) / 2;
                    break;

                case Axis.Z:
                    Value = (v.z + 1) / 2;
                    break;
            }
        }

        // The clamp also runs when motion is inactive, so an inspector-set Value is pinned to 0..1
        // too. A position of x = 1.5 maps to 1.25 and is clamped to 1.
        Value = Mathf.Clamp01(Value);
    }

    Vector3 _parseVectorForAxis (Vector3 v)
    {
        switch (axisInfluencer)
        {
            case Axis.X:
                v.y = v.z = 0;
                break;

            case Axis.Y:
                v.x = v.z = 0;
                break;

            case Axis.Z:
                v.y = v.x = 0;
                break;
        }

        return v;
    }
}
