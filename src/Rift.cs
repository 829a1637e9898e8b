using UnityEngine;

public class Rift : MusicFollower
{
	public ParticleSystem nightFog;
	GameObject _groundElements;
	public bool showGroundElements;

	// Start is called before the first frame update
	void Start()
    {
		_groundElements = GameObject.Find("Island/groundElements");
		GameObject terrain = GameObject.Find("Island/terrain");
		// Hides the island terrain only when it exists.
		if (terrain != null)
		{
			terrain.SetActive(false);
		}

		MusicFollower_Start();
	}

	// Update is called once per frame
	void Update()
    {
		// Fog follows the MainManager each frame, 2.3 units above it.
		nightFog.transform.position = MainManager.Instance.transform.position + new Vector3(0, 2.3f, 0);
		MusicFollower_Update();
	}
}
