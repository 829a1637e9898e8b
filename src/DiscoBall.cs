/*
 * A falling disco ball that bursts once it drops below two units above the main camera. Update
 * fires the animator's Explode trigger a single time, guarded by _exploded. Explode then frees the
 * particle effects and hands the fall over to the two halves, each with its own velocity and spin.
 */
using UnityEngine;

public class DiscoBall : MonoBehaviour
{
	bool _exploded;

	public Animator animator;
	public Gradient ExplosionColor;
	public ParticleSystem Explosion;
	public ParticleSystem Confettis;
	public GameObject TopHalf;
	public GameObject BottomHalf;
	public FallingElement fallingElement;

	// Start is called before the first frame update
	void Start()
    {
		var main = Explosion.main;
		main.startColor = ExplosionColor.Evaluate(Random.value);
	}

    // Update is called once per frame
    void Update()
    {
        if (!_exploded)
		{
			if (transform.position.y < Camera.main.transform.position.y + 2)
			{
				_exploded = true;
				animator.SetTrigger("Explode");
			}
		}
    }

	public void Explode()
	{
		// Moving the effects to the ball's parent keeps them out of the ball's own hierarchy.
		Explosion.transform.parent = transform.parent;
		Confettis.transform.parent = transform.parent;
		Explosion.gameObject.SetActive(true);
		Confettis.gameObject.SetActive(true);

		TopHalf.GetComponent<FallingElement>().enabled = true;
		// The top half gets a quarter of the ball's velocity reversed, plus a random horizontal
		// kick between -2 and 2 on x and z.
		TopHalf.GetComponent<FallingElement>()._velocity = fallingElement._velocity * -0.25f + new Vector3(-2 + Random.value * 4, 0, -2 + Random.value * 4);
		TopHalf.GetComponent<FallingElement>()._gravity = fallingElement._gravity;
		TopHalf.GetComponent<Spinner>().enabled = true;
		// Each axis spins at a random rate between -180 and 180 degrees per second.
		TopHalf.GetComponent<Spinner>().Velocity = new Vector3((-1 + Random.value * 2) * 180, (-1 + Random.value * 2) * 180, (-1 + Random.value * 2) * 180);

		BottomHalf.GetComponent<FallingElement>().enabled = true;
		// The bottom half keeps the ball's velocity, with the same horizontal kick and a downward
		// push of up to 4.
		BottomHalf.GetComponent<FallingElement>()._velocity = fallingElement._velocity + new Vector3(-2 + Random.value * 4, Random.value * -4, -2 + Random.value * 4);
		BottomHalf.GetComponent<FallingElement>()._gravity = fallingElement._gravity;
		BottomHalf.GetComponent<Spinner>().enabled = true;
		BottomHalf.GetComponent<Spinner>().Velocity = new Vector3((-1 + Random.value * 2) * 180, (-1 + Random.value * 2) * 180, (-1 + Random.value * 2) * 180);

		fallingElement.enabled = false;
		GetComponent<Spinner>().enabled = false;
	}
}
