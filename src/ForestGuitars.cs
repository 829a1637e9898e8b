/*
 * Broadcasts a guitar note to every child ForestGuitar and PlantOverride, and also hits the rosace
 * at full strength for the halo note.
 */
using UnityEngine;

public class ForestGuitars : MusicFollower {

	private ForestGuitar[] _guitars;

    private PlantOverride[] _plants;

    void Start () {

        MusicFollower_Start();

		// Collected once at start, so children added later do not receive notes.
		_guitars = this.GetComponentsInChildren<ForestGuitar> ();

        _plants = this.GetComponentsInChildren<PlantOverride>();

    }

    public void PlayNote(ForestGuitar.GuitarNote note) {

        if (note == ForestGuitar.GuitarNote.halo)
        {
            RosaceMotion.Hit(1f);
        }

        foreach (ForestGuitar guitar in _guitars) {
			guitar.PlayNote (note);
		}
        foreach (PlantOverride plant in _plants)
        {
            plant.PlayNote(note);
        }

    }
}
