/*
 * Feeds the player position into the cave material every frame and fires the cave animator's Pulse
 * and EndPulse triggers on the Leslie cues.
 */
using UnityEngine;

public class Cave : MusicFollower
{
    public Animator CaveAnimator;
    public Renderer CaveRenderer;
    public float PlayerPosition;

    private Material _CaveMaterial;
    // Use this for initialization
    void Start()
    {
        MusicFollower_Start();
        // A per-renderer material instance, so setting _Position affects only this cave.
        _CaveMaterial = CaveRenderer.material;

    }

    public void EnterCave()
    {

    }

    public void LeaveCave()
    {

    }

    // Update is called once per frame
    void Update()
    {
        MusicFollower_Update();

        _CaveMaterial.SetFloat("_Position", PlayerPosition);

    }

    public void StartLeslie()
    {

        CaveAnimator.SetTrigger("Pulse");
    }

    public void EndLeslie()
    {
        CaveAnimator.SetTrigger("EndPulse");
    }
}
