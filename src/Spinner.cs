/*
 * Spins an object by Velocity degrees per second around each local axis.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
	public Vector3 Velocity = Vector3.zero;

	void Update()
    {
		transform.localEulerAngles += Time.deltaTime * Velocity;
    }
}
