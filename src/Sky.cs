/*
 * Music-driven sky scene that runs the shared MusicFollower setup, finds the child Voices, and
 * turns on the tube-man animator in EnterSky.
 */
using UnityEngine;
using Velvotra.Pattern;

public class Sky : MusicFollower
{
	Voices _voices;
	public Animator TubeManAnimator;
	// Start is called before the first frame update
	void Start()
    {
		MusicFollower_Start();
		_voices = GetComponentInChildren<Voices>();
    }

	public void EnterSky()
	{
		TubeManAnimator.enabled = true;
	}

	public void BlowUpTubeMan()
	{

	}

	public void StartBalloons()
	{
	}

	public void EndBalloons()
	{

	}

	public void PopBalloons()
	{

	}

	public void SetUsFree()
	{

	}

	public void WeGoCrazy()
	{

	}

	public void StressedOut()
	{

	}

	public void CoastIsClear()
	{

	}
}
