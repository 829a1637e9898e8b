/*
 * Sets a phoenix's material colors and trail defaults on start. Each frame it then pushes its
 * public flight, animation and trail settings onto the animator, motion and trail.
 */
using UnityEngine;

public class Phoenix : MonoBehaviour
{
	public Animator animator;

	public SinusoidalMotion sinusoidal;

	public Renderer mesh;
	Material _bodyMaterial;
	public Color BodyColor;
	public Color HeadColor = Color.white;

	// Start is called before the first frame update
	void Start()
    {
		// Renderer.materials returns copies for this renderer, so these colors affect only this
		// phoenix.
		foreach (Material material in mesh.materials)
		{

			if (material.name.IndexOf("M_PhoenixBody") > -1)
			{
				_bodyMaterial = material;
				_bodyMaterial.SetColor("_Color", BodyColor);
			}
			if (material.name.IndexOf("M_PhoenixEmissive") > -1)
			{
				_bodyMaterial = material;
				_bodyMaterial.SetColor("_EmissionColor", HeadColor * 1.25f);
			}
		}

		_trailSize = trail.widthMultiplier;

		// A TrailTime of zero, or a trail gradient that starts white, falls back to the trail
		// renderer's own values.
		if (TrailTime == 0)
		{
			TrailTime = trail.time;
		}

		if (TrailColor.Evaluate(0) == Color.white)
		{
			TrailColor = trail.colorGradient;
		}
	}

	public bool Flying;
    bool _flying;
	public float TrailMultiplier = 1;
	public TrailRenderer trail;
	float _trailSize;
	public float TrailTime;

	public Gradient TrailColor;

	public float AnimationSpeed = 1;

	// Update is called once per frame
	void Update()
    {
        if (Flying != _flying)
        {
            _flying = Flying;
			if (sinusoidal != null)
			{
				sinusoidal.Activated = Flying;
			}
        }
        animator.SetTrigger(Flying ? "Fly" : "Glide");
		animator.speed = AnimationSpeed;
		// The width is scaled from the value read at start, so repeating this each frame doesn't
		// compound.
		trail.widthMultiplier = _trailSize * TrailMultiplier;
		trail.time = TrailTime;

		trail.colorGradient = TrailColor;
	}
}
