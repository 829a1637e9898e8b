/*
 * Deactivates this object at start unless OVRPlugin.isOculusRift equals isRift.
 */
using UnityEngine;

public class RiftImage : MonoBehaviour
{
    public bool isRift;
    public Sprite FR_image;

    // Use this for initialization
    void Start()
    {
        gameObject.SetActive(OVRPlugin.isOculusRift == isRift);
    }
}
