/*
 * Spawns balloon prefabs at a steady rate at random points over this object's footprint. It
 * parents them under a container beside this object and spawns nothing while that container holds
 * 10 or more.
 */
using UnityEngine;


public class Balloons : MonoBehaviour {

	public float BalloonsPerSecond = 1f;

	public GameObject[] BalloonPrefabs;
	public float _timeAccumulated;
	private GameObject _container;

	// Use this for initialization
	void Start () {

		GetComponent<Renderer>().enabled = false;

		_container = new GameObject ("BalloonContainer");
		_container.transform.parent = this.transform.parent;

	}
	
	// Update is called once per frame
	void Update () {

		if (BalloonsPerSecond > 0) {

			_timeAccumulated += Time.deltaTime;

			// Counts the whole balloons due so far: at 1.5 per second with 1.0 s accumulated, one
			// spawns and 1/1.5 s is subtracted, and the remainder carries to later frames.
			int balloonCount = (int)(_timeAccumulated * BalloonsPerSecond);

			for (int i = 0; i < balloonCount; i++) {
				GenerateElement ();
			}

			_timeAccumulated -= balloonCount / BalloonsPerSecond;

		}

	}

	void GenerateElement() {

		if (_container.transform.childCount >= 10) {
			return;
		}

		// Squaring a random value biases the pick toward low prefab indices, and rounding maps it
		// onto 0 to Length-1.
		int index = (int) Mathf.Round (Mathf.Pow(Random.value, 2.0f) * (BalloonPrefabs.Length - 1));

		GameObject instance = Instantiate (this.BalloonPrefabs [index]);

		Vector3 position = transform.position;

		// The spawn area spans ten times the local scale on x and z, centered on this position; y
		// is zeroed so spawns keep this height.
		Vector3 scale = this.transform.localScale * 10.0f;
		scale.y = 0;

		position -= scale / 2f;

		position.x += Random.value * scale.x;
		position.z += Random.value * scale.z;

		instance.transform.position = position;
		instance.transform.parent = _container.transform;
	}

}
