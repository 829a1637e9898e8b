/*
 * Raises the camera's bloom threshold with the "Snare" spectrum level. It works on a cloned
 * profile so the shared asset is left unchanged, and it disables itself if the camera has no
 * post-processing.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class PostProcessAnimated : MonoBehaviour
{
	public PostProcessingBehaviour postProcessing;
	PostProcessingProfile _profile;

	BloomModel _bloom;
	BloomModel.Settings _settings;
	public float _bloomThreshold;
	public float bloomAnimatedOffset;
	public float _offset;

	// Start is called before the first frame update
	void Start()
	{
		postProcessing = Camera.main.GetComponent<PostProcessingBehaviour>();
		if (postProcessing == null)
		{
			enabled = false;
			return;
		}

		_profile = Instantiate(postProcessing.profile);
		postProcessing.profile = _profile;

		_bloom = _profile.bloom;
		_settings = _bloom.settings;
		_bloomThreshold = _settings.bloom.threshold;

		if (OVRPlugin.isOculusRift)
		{
			_profile.antialiasing.enabled = true;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (!SpectrumData.dictionary.ContainsKey("Snare") || SpectrumData.dictionary["Snare"].MaxValue == 0)
		{
			return;
		}

		// This is the level as a fraction of the snare's max, which the check above keeps
		// non-zero.
		float value = SpectrumData.dictionary["Snare"].Value / SpectrumData.dictionary["Snare"].MaxValue;
		if (value > _offset)
		{
			_offset = value;
		}
		else
		{
			// After a peak the offset decays one unit per second, then it is clamped to the range
			// 0 to 1.
			_offset -= Time.deltaTime;
		}

		_offset = Mathf.Clamp01(_offset);
		// A threshold of 1, bloomAnimatedOffset of 0.5 and offset of 0.6 give 1.3.
		_settings.bloom.threshold = _bloomThreshold + bloomAnimatedOffset * _offset;
		// The settings struct is a copy, so it must be written back for the change to take effect.
		_profile.bloom.settings = _settings;
	}
}
