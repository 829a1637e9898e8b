using UnityEngine;

public class BirdCluster : MonoBehaviour
{
	Transform[] _birds;

	// Start is called before the first frame update
	void Start()
	{
		// Caches only direct children, in hierarchy order, not grandchildren.
		_birds = new Transform[transform.childCount];
		for (int i = 0; i < transform.childCount; i++)
		{
			_birds[i] = transform.GetChild(i);
		}
	}

	// Update is called once per frame
	void Update()
	{

	}
}
