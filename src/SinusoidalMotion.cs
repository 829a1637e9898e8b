/*
 * While Activated, moves and tilts an object along a sine cycle that lasts SecondsPerLoop seconds.
 */
using UnityEngine;

public class SinusoidalMotion : MonoBehaviour
{
    public bool Activated;
    public float _timer;

    public bool RandomizeTimer;

    public float SecondsPerLoop = 1.067f;

    public bool ApplyToPosition = true;
    public Vector3 Offset = new Vector3(0, 2, 0);

    public bool ApplyToRotation = true;
    public Vector3 Rotation = new Vector3(20, 0, 0);


    // Start is called before the first frame update
    void Start()
    {
        if (RandomizeTimer)
        {
            // A random starting phase keeps several objects from moving in step.
            _timer = Random.value * SecondsPerLoop;
        }
    }

    // Update is called once per frame
    void Update()
    {
        _SinusoidalUpdate();
    }

    void _SinusoidalUpdate()
    {
        if (Activated)
        {
            _timer += Time.deltaTime;
            float radian = 2 * Mathf.PI * _timer / SecondsPerLoop;
            if (ApplyToPosition)
            {
                // Position runs from zero to twice Offset. A quarter loop in, sine is 1 and gives
                // 2 × Offset, while the cosine rotation is zero.
                transform.localPosition = Offset * (Mathf.Sin(radian) + 1);
            }
            if (ApplyToRotation)
            {
                transform.localEulerAngles = Rotation * Mathf.Cos(radian);
            }
        }
    }
}
