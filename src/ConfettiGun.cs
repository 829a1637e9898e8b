/*
 * This emitter registers itself as the static Instance, moves under TrackingSpace, and each frame
 * takes on the local pose of a tracked controller. On Rift that controller is always the right
 * Touch. When there is no controller, it circles in front of the view.
 */
using UnityEngine;

public class ConfettiGun : MusicFollower
{
    public static ConfettiGun Instance;

    public FirefliesMotion Fireflies;
    public ParticleSystem Confettis;

    void Start ()
    {
        MusicFollower_Start ();
        
        Instance = this;

        // Reparenting under TrackingSpace lets the local controller pose from OVRInput place the
        // gun correctly.
        transform.parent = GameObject.Find ("TrackingSpace").transform;
    }

    public void BurstFireflies (float number)
    {
        Fireflies.Burst (number);
    }

    public void Hey ()
    {
    }

    public void Burst ()
    {
    }

    public void ConfettiBurst ()
    {
        Confettis.Emit (100);
    }

    void Update ()
    {
        MusicFollower_Update();
        OVRInput.Controller controller = OVRInput.GetActiveController ();
        // On Rift, the right Touch is used even when OVRInput reports another active controller.
        if (OVRPlugin.isOculusRift)
        {
            controller = OVRInput.Controller.RTouch;
        }

        Debug.Log (OVRInput.GetConnectedControllers () + " " + OVRInput.GetActiveController ());
        if(controller != OVRInput.Controller.None) {
            transform.localPosition = OVRInput.GetLocalControllerPosition (controller);
            transform.localRotation = OVRInput.GetLocalControllerRotation (controller);
        }
        else {
            float time = Time.timeSinceLevelLoad;
            // With no controller, the gun orbits a circle of radius 0.5 at z = 1. The angle is
            // time·π/3, so one lap takes 6 seconds.
            transform.localPosition = new Vector3(0.5f * Mathf.Sin(time * Mathf.PI/3), 0.5f * Mathf.Cos(time * Mathf.PI/3), 1.0f);
        }
    }
}
