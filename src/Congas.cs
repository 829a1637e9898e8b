/*
 * Forwards a pulse tier to every child CongaLight; only lights on that same tier react.
 */
using UnityEngine;

public class Congas : MusicFollower {

    private CongaLight[] _congas;
    // Use this for initialization
    void Start () {

        MusicFollower_Start();
        _congas = this.GetComponentsInChildren<CongaLight>();

    }

	public void Pulse(CongaLight.PulseIntensity intensity) {
		foreach (CongaLight conga in _congas) {
			conga.Pulse (intensity);
		}
	}
}
