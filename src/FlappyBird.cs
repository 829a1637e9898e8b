/*
 * Gives a bird a random body color, then pops it in from zero scale after a random delay of up to
 * 0.2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FlappyBird : MonoBehaviour
{
	public GameObject mesh;
	public Gradient BodyColor;

	// Start is called before the first frame update
	void Start()
	{
		Material mat = mesh.GetComponent<Renderer>().material;
		mat.SetColor("_Color1", BodyColor.Evaluate(Random.value));

		transform.localScale = Vector3.zero;
		StartCoroutine(Animate());
	}

	IEnumerator Animate()
	{
		float delay = Random.value * 0.2f;
		yield return new WaitForSeconds(delay);

		float size = 0.8f + 0.4f * Random.value;
		// Grows to a uniform scale of 0.8 to 1.2 over 0.3 to 0.6 seconds, with the OutBack ease
		// overshooting slightly.
		transform.DOScale(new Vector3(size, size, size), 0.3f + Random.value * 0.3f).SetEase(Ease.OutBack);

	}

}
