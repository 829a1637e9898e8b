/*
 * This gives gaze-hover feedback. When the VRInteractiveItem reports the ray over it during play,
 * the renderer's material fades toward a second material, optionally recolored from a gradient.
 * The object also shifts by OverTranslation and a sound plays. Once the ray has left and the
 * fade-in has completed, everything fades back faster.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TrueClouds;
using VRStandardAssets.Utils;
using Velvotra.Pattern;

public class RayCasterColorChange : MonoBehaviour
{
    private VRInteractiveItem _interactible;
    private Collider _collider;
    public Renderer targetRenderer;
    private Material _targetMaterial;
    public Material[] materials;
    public bool applyRandomColors;
    public Gradient RandomColors;
    public float fadeDuration = 0.75f;
    public string ColorPropertyName = "_Color";
    public Vector3 OverTranslation = Vector3.zero;

    private Vector3 _localPosition = Vector3.zero;

    private int _numMats;

    private float _ctr;
    private bool _fading;

    private bool _over;
    private float _speed;

    private int _matIndex;
    
    public RayCasterAudioSource audioPlayer;

    void Start ()
    {
        _interactible = GetComponent<VRInteractiveItem>();
        _collider = GetComponent<Collider>();

        // On static objects, this component, the interactive item and the collider are all
        // disabled, so the object never reacts to gaze.
        if (gameObject.isStatic)
        {
            enabled = false;
            if (_interactible != null)
            {
                _interactible.enabled = false;
            }

            if (_collider != null)
            {
                _collider.enabled = false;
            }

            return;
        }

		if (targetRenderer == null)
		{
			targetRenderer = GetComponent<Renderer> ();
		}

		if (targetRenderer != null)
		{
			_localPosition = targetRenderer.transform.localPosition;

			if (_interactible != null)
			{
				_interactible.OnOver += HandleOver;
				_interactible.OnOut += HandleOut;
			}

			_targetMaterial = targetRenderer.material;

			// With fewer than two materials, both ends of the fade are the renderer's own
			// material, so only the colors set later make a difference.
			if (materials.Length < 2)
			{
				materials = new Material[2];
				materials[0] = _targetMaterial;
				materials[1] = _targetMaterial;
			}

			_numMats = materials.Length;

			float value = Random.value;
			for (int i = 0; i < _numMats; i++)
			{
				// Each material is replaced by its own copy, so the color changes below affect
				// only this object.
				materials[i] = new Material(materials[i]);
				// Index 0 is the resting look and keeps its colors; only the later materials take
				// the random gradient color.
				if(applyRandomColors && i > 0) {
				      Color col = RandomColors.Evaluate(value);
				      materials[i].SetColor("_Color", col);
				      materials[i].SetColor(ColorPropertyName, col);
				}
			}

			if(audioPlayer != null) {
                audioPlayer.Init(value);
            }
		}
    }

    void HandleOver ()
    {
        if(!MainManager.Instance.IsPlaying || _over) { return; }

        // A new random target color is picked only when starting from rest. Each property gets a
        // separate sample, and when ColorPropertyName is "_Color", the second write wins.
        if(_ctr == 0) {
            materials[1].SetColor("_Color", RandomColors.Evaluate(Random.value));
            materials[1].SetColor(ColorPropertyName, RandomColors.Evaluate(Random.value));
        }

        // Restarting at 0 means a hover during a fade-out snaps back to the resting material and
        // then fades in again.
        _ctr = 0;
        _fading = true;
        _speed = 1.0f;

        _over = true;

        if(audioPlayer != null) {
            audioPlayer.PlaySound();
        }
    }

    void HandleOut ()
    {
        _over = false;
    }

    void Update ()
    {
        if (_fading)
        {
            // The fade-out starts only after the material is fully faded in and the ray has left.
            // At -1.5 speed, it takes fadeDuration / 1.5, which is 0.5 s at the default of 0.75.
            if (_ctr >= 1.0f && !_over)
            {
                _speed = -1.5f;
            }

            // At 60 fps with fadeDuration 0.75, _ctr rises by about 0.022 per frame and reaches 1
            // in 0.75 s.
            _ctr += _speed * Time.deltaTime / fadeDuration;
            _ctr = Mathf.Clamp01(_ctr);

            _targetMaterial.Lerp(materials[_matIndex], materials[(_matIndex + 1) % _numMats], _ctr);

            // Fading stops once _ctr is back at 0, which leaves the resting material and the
            // original position.
            _fading = _ctr > 0;
            targetRenderer.transform.localPosition = _localPosition + _ctr * OverTranslation;
        }
    }
}
