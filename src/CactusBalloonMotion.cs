/*
 * Eases an object's local scale and position between its starting pose and that pose plus fixed
 * offsets, with the point chosen by the BaseMotion Value. Each instance gets its own random
 * smoothing time.
 */
using UnityEngine;

public class CactusBalloonMotion : BaseMotion
{
    public Vector3 PositionAddition = new Vector3 (0, 2, 0);
    public Vector3 ScaleAddition = Vector3.one;

    Vector3 _scale;
    Vector3 _minScale;
    Vector3 _maxScale;

    Vector3 _position;
    Vector3 _minPosition;
    Vector3 _maxPosition;

    Vector3 _scaleSpeed;
    Vector3 _positionSpeed;

    float _speedConstant;

    void Start ()
    {
        _scale = transform.localScale;
        // Only the sign of x decides the direction. With scale 1 and an addition of 1, the range
        // is 1..2; with an addition of -0.5, it is 0.5..1. With x = 0, both ends equal the start
        // scale.
        _minScale = ScaleAddition.x < 0 ? _scale + ScaleAddition : _scale;
        _maxScale = ScaleAddition.x > 0 ? _scale + ScaleAddition : _scale;

        _position = transform.localPosition;
        // Only the sign of y decides the direction. With the default (0,2,0), Value 0 is the start
        // position and Value 1 is 2 units up. With y = 0, both ends become the position plus
        // PositionAddition.
        _minPosition = PositionAddition.y > 0 ? _position : _position + PositionAddition;
        _maxPosition = PositionAddition.y < 0 ? _position : _position + PositionAddition;

        // The smoothing time falls between 0.25 and 0.65 s, so several instances lag by different
        // amounts.
        _speedConstant = 0.25f + Random.value * 0.4f;
    }

    void Update ()
    {
        BaseMotion_Update ();

        // Value picks the point between min and max, and SmoothDamp eases toward it.
        transform.localScale = Vector3.SmoothDamp (transform.localScale, _minScale + (_maxScale - _minScale) * Value, ref _scaleSpeed, _speedConstant);
        transform.localPosition = Vector3.SmoothDamp (transform.localPosition, _minPosition + (_maxPosition - _minPosition) * Value, ref _positionSpeed, _speedConstant);
    }
}
