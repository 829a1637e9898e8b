/*
 * Spawns burst and fireworks prefabs under fireworksContainer when music cues call it. The spawned
 * objects then position themselves in their own Start.
 */
using UnityEngine;
using Velvotra.Pattern;

public class Party : MusicFollower
{
	public GameObject burstInstance;

	public GameObject fireworksContainer;
	public GameObject fireworksInstance;
	public Color[] FireworksColors;

	public void Burst()
	{
		GameObject.Instantiate(burstInstance, Vector3.zero, new Quaternion(), fireworksContainer.transform);
	}

	public void Fireworks()
	{
		GameObject.Instantiate(fireworksInstance, Vector3.zero, new Quaternion(), fireworksContainer.transform);
	}

	public void StartConfettis()
	{
	}

	public void EndConfettis()
	{
	}
}
