/*
 * Drives beach props from music cues. The starfish pulses keep their animators disabled until
 * StartLeslie enables and pulses them, and EndLeslie idles the starfish and disables every
 * animator again. Hey and Trumpet forward to each child Trumpet. Start must run first to collect
 * these components.
 */
using UnityEngine;
using System;

public class Beach : MusicFollower {

    private PulseAnimationTrigger[] _pulses;

    private Trumpet[] _trumpets;


    // Use this for initialization
    void Start () {

        MusicFollower_Start();

        // Needs a child named Starfish, whose PulseAnimationTrigger descendants become the pulses.
        Transform t = this.gameObject.transform.Find("Starfish");

        _pulses = t.GetComponentsInChildren<PulseAnimationTrigger> ();

		foreach (PulseAnimationTrigger pulse in _pulses) {
			pulse.GetComponent<Animator> ().enabled = false;
		}

		_trumpets = this.GetComponentsInChildren<Trumpet> ();

	}

    public void EnterBeach()
    {

    }

    public void LeaveBeach()
    {

    }

	public void StartLeslie() {

		foreach (PulseAnimationTrigger pulse in _pulses) {
			pulse.GetComponent<Animator> ().enabled = true;
            pulse.Pulse ();
		}


    }

	public void EndLeslie() {

		foreach (PulseAnimationTrigger pulse in _pulses) {
			// Only pulses whose object name contains Starfish go back to idle before their
			// animator is disabled.
			if (pulse.gameObject.name.IndexOf ("Starfish") > -1) {
				pulse.Idle ();
			}
			pulse.GetComponent<Animator> ().enabled = false;
		}

	}

	public void Hey() {

		foreach (Trumpet trumpet in _trumpets) {
			trumpet.Hey ();
		}

    }

    public void Trumpet()
    {
        foreach (Trumpet trumpet in _trumpets)
        {
            trumpet.Pulse();

        }
    }
	
}
