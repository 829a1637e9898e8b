/*
 * Each frame, sets the renderer's material color by blending linearly from MinValue to MaxValue by
 * the freshly updated BaseMotion Value.
 */
using UnityEngine;

public class AlbedoController : BaseMotion
{
    public Color MinValue;
    public Color MaxValue;

    Material _material;

    void Start ()
    {
        _material = GetComponent<Renderer> ().material;
    }

    void Update ()
    {
        BaseMotion_Update ();

        Color targetValue = MinValue + (MaxValue - MinValue) * Value;
        _material.color = targetValue;
    }
}
