/*
 * Tracks one motion point and a peak-hold speed, published through the static instance set in
 * Start. With an active Oculus controller the point follows the controller's local position.
 * Otherwise it moves round a unit circle whose rate sweeps up and down. The point is clamped to
 * [-1, 1] on each axis and remapped to [0, 1] in normalizedValue.
 */
using UnityEngine;

public class MotionManager : MonoBehaviour
{
    public static MotionManager instance = null;

    public float speed;
    public Vector3 position = Vector3.zero;
    public bool IsActive { get; private set; }

    public Vector3 normalizedValue = Vector3.zero;
    public Vector3 offset = Vector3.zero;

    public float _debugSpeed = 0.5f;
    private float _direction = 1.0f;

    // Use this for initialization
    void Start ()
    {
        instance = this;
    }
	
	// Update is called once per frame
	void Update ()
    {
        OVRInput.Controller controller = OVRInput.GetActiveController();

        float currentSpeed;

        if (controller != OVRInput.Controller.None)
        {
            // The offset is added before the scaling by 3, so a controller coordinate 0.2 away
            // from -offset gives 0.6 before clamping.
            position = (OVRInput.GetLocalControllerPosition(controller) + offset) * 3.0f;
            IsActive = true;
            currentSpeed = OVRInput.GetLocalControllerVelocity(controller).magnitude / Time.deltaTime;
        }
        else
        {
            Vector3 previousPosition = position;

            // Each frame moves the rate by 1/120, so a sweep from 0 to 1 takes 120 frames before
            // it reverses.
            _debugSpeed += _direction * 1.0f / 120.0f;

            if (_debugSpeed < 0.0f || _debugSpeed > 1.0f)
            {
                _direction *= -1.0f;
                _debugSpeed = Mathf.Clamp(_debugSpeed, 0.0f, 1.0f);
            }

            float time = Time.timeSinceLevelLoad;

            position = new Vector3(Mathf.Sin(_debugSpeed * time * Mathf.PI), Mathf.Cos(_debugSpeed * time * Mathf.PI), 0.0f);
            IsActive = true;
            currentSpeed = Vector3.Distance(position, previousPosition) / Time.deltaTime;
        }

        if (currentSpeed > speed)
        {
            speed = currentSpeed;
        }
        else
        {
            // Below the current peak, speed loses a quarter each frame: 40, then 30, then 22.5.
            speed = speed * 0.75f;
        }

        position.x = Mathf.Clamp(position.x, -1.0f, 1.0f);
        position.y = Mathf.Clamp(position.y, -1.0f, 1.0f);
        position.z = Mathf.Clamp(position.z, -1.0f, 1.0f);

        // x = -1 maps to 0 and x = 0.5 maps to 0.75.
        normalizedValue = (position + Vector3.one) / 2.0f;
    }
}
