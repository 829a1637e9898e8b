/*
 * Moves a balloon upward at a constant speed, grows it from zero to full scale, and then shrinks
 * and destroys it once it rises past a set height. While it flies, it pulses the emission of its
 * materials with the "Drum" spectrum ratio. Start randomizes the speed, heading, balloon colors
 * and whether the prop shows. It also caches the emissive materials so Update can tint them.
 */
using UnityEngine;

public class Balloon : MonoBehaviour {

	public Transform[] Balloons;
	public Gradient BalloonColor;

	public Vector3 _velocity = new Vector3(0, 2f, 0);
	private Vector3 _maxPosition = new Vector3(0, 90f, 0);
	private Vector3 _scaleVelocity = new Vector3(1f, 1f, 1f);

	public GameObject Prop;
	public Renderer[] emissiveTargets;
	private Material[] _materials;

    private float _intensity;
	// Use this for initialization
	void Start () {

		// Adds up to 0.5 to the base upward speed of 2, so balloons spawned together drift apart.
		_velocity.y += Random.value * 0.5f;
		transform.localEulerAngles = new Vector3(0, Random.value * 360f, 0);
		transform.localScale = Vector3.zero;

		foreach (Transform b in Balloons) {
			b.GetComponent<Renderer> ().material.color = BalloonColor.Evaluate (Random.value);
		}

		_materials = new Material[emissiveTargets.Length];

		for (int i = 0; i < _materials.Length; i++) {
			// Reading .material gives each renderer its own instance, and caching it lets Update
			// change emission for this balloon only.
			emissiveTargets [i].material = _materials [i] = emissiveTargets [i].material;
		}

		if (Prop != null) {
			Prop.gameObject.SetActive (Random.value > 0.25f);
		}
	}

	// Update is called once per frame
	void Update () {

		Vector3 position = this.transform.position;

		position += _velocity * Time.deltaTime;

		this.transform.position = position;

        if (SpectrumData.dictionary.ContainsKey("Drum"))
        {
            SpectrumData spectrumData = SpectrumData.dictionary["Drum"];

            float ratio = spectrumData.ratio;

            // Peak-hold envelope: it jumps to a louder ratio at once but falls by 0.5 per second,
            // so a full 1 drops to 0 in two seconds.
            if (ratio > _intensity)
            {
                _intensity = ratio;
            }
            else
            {
                _intensity -= 0.5f * Time.deltaTime;
            }

            foreach(Material m in _materials)
            {
                Color c = Color.Lerp(Color.black, m.GetColor("_Color") * 1.5f, _intensity);
                m.SetColor("_EmissionColor", c);
            }
        }
        // Above y 90 the scale velocity flips to shrinking; from full scale the balloon reaches
        // zero and is destroyed after about one second.
        if (position.y > _maxPosition.y) {

			_scaleVelocity = new Vector3 (-1f, -1f, -1f);

		}

		if (_scaleVelocity.x != 0) {

			this.transform.localScale += _scaleVelocity * Time.deltaTime;

			if (_scaleVelocity.x < 0) {
				if (this.transform.localScale.x <= 0) {
					DestroyImmediate(this.gameObject);
				}
			}

			// Growing at 1 per second from zero, the scale passes 1 after about a second; it is
			// then clamped to one and scaling stops.
			if (_scaleVelocity.x > 0) {
				if (transform.localScale.x >= 1) {
					transform.localScale = Vector3.one;
					_scaleVelocity = Vector3.zero;
				}
			}

		}

	}
}
