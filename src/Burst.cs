/*
 * Spawns a one-shot confetti burst that sits 1.5 units in front of the confetti gun, with a random
 * color and sound.
 */
using UnityEngine;

public class Burst : MonoBehaviour
{
	public Color[] BurstColors;
	public ParticleSystem particleSystem;
	public AudioClip[] clips;
	public AudioSource audioSource;
	bool shot;

    void Start()
    {
		Transform parent = transform.parent;
		transform.parent = ConfettiGun.Instance.transform;
		transform.localPosition = new Vector3(0, 0, 1.5f);
		transform.localEulerAngles = Vector3.zero;
		transform.parent = parent;

		var main = particleSystem.main;
		main.startColor = BurstColors[Random.Range(0, BurstColors.Length)];
		particleSystem.Emit(1);
		// With 4 clips, a value of 0.9 gives 3.6, which rounds to 4 and is clamped to index 3.
		audioSource.clip = clips[Mathf.Clamp(Mathf.RoundToInt(Random.value * clips.Length), 0, clips.Length - 1)];
		audioSource.Play();
    }

	private void Update()
	{
		if (!shot)
		{
			particleSystem.Emit(1);
		}
		shot = true;
	}
}
