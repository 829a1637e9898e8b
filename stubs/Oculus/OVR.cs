// Stand-in for Oculus Utilities (a device): the controller's pose and buttons are what the host sets;
// no controller by default. OVRPlugin.isOculusRift is false (a Go) unless the host sets it.
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput
{
    public enum Controller
    {
        None,
        RTouch,
        RTrackedRemote
    }

    public enum Button
    {
        Back
    }

    // Set by the host.
    public static Controller activeController;
    public static Vector3 localPosition;
    public static Quaternion localRotation = Quaternion.identity;
    public static Vector3 localVelocity;
    public static readonly HashSet<Button> held = new HashSet<Button> ();

    public static Controller GetActiveController () { return activeController; }
    public static Controller GetConnectedControllers () { return activeController; }
    public static Vector3 GetLocalControllerPosition (Controller controller) { return localPosition; }
    public static Quaternion GetLocalControllerRotation (Controller controller) { return localRotation; }
    public static Vector3 GetLocalControllerVelocity (Controller controller) { return localVelocity; }
    public static bool Get (Button button) { return held.Contains (button); }

    internal static void Reset ()
    {
        activeController = Controller.None;
        localPosition = localVelocity = Vector3.zero;
        localRotation = Quaternion.identity;
        held.Clear ();
    }
}

public static class OVRPlugin
{
    public static bool isOculusRift;
}
