/*
 * Pulses this object's animation when PlayNote receives its assigned note; other notes are
 * ignored.
 */
using UnityEngine;


public class ForestGuitar : MonoBehaviour {


	public enum GuitarNote
	{
		halo,
		low,
		medium,
		high,
        none
	}

	public GuitarNote Note;
	private PulseAnimationTrigger _pulse;

	// Use this for initialization
	void Start () {

		// Needs a PulseAnimationTrigger on this same object.
		_pulse = GetComponent<PulseAnimationTrigger> ();
	
	}
	
	public void PlayNote(GuitarNote note) {

		if (note == this.Note) {
			_pulse.Pulse ();
		}

	}
}
