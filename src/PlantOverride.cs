/*
 * Pulses a plant and its child pulse triggers when a guitar note equal to Note is played. At
 * start, the children take the flower color.
 */
using UnityEngine;
using static ForestGuitar;

public class PlantOverride : MonoBehaviour
{
	public GuitarNote Note;
	PulseAnimationTrigger _pulse;
	PulseAnimationTrigger[] _pulseChildren;
	public Renderer Flowers;

	// Start is called before the first frame update
	void Start()
    {
		_pulse = GetComponent<PulseAnimationTrigger>();
		_pulseChildren = GetComponentsInChildren<PulseAnimationTrigger>();

		Color color = Flowers.material.GetColor("_Color");
		foreach(var child in _pulseChildren)
		{
			if (child.gameObject != gameObject)
			{
				child.GetComponent<Renderer>().material.SetColor("_Color", color);
			}
		}
	}

	public void PlayNote(GuitarNote note)
	{
		if (note == Note)
		{
			_pulse.Pulse();
			foreach (PulseAnimationTrigger child in _pulseChildren)
			{
				// GetComponentsInChildren also returns this object's own trigger, so it is skipped
				// here to avoid pulsing it twice.
				if (child != _pulse)
				{
					child.Pulse();
				}
			}
		}
	}
}
