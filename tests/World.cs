/*
 * A static helper for the tests. It resets the engine and static state between tests and advances
 * fixed 1/60 s frames. It builds test objects and synthetic inputs such as tones, gradients and a
 * held controller, loads scenes, and waits for the state machine to settle. Tests must not run in
 * parallel, because all of them share this static state.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Velvotra;
using VRStandardAssets.Utils;
using Alteren;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// The host's part for the tests: an empty world with the build's scenes (example/'s), frames, and
// the flow played up to a state.
static class World
{
    public const float Frame = 1f / 60f;

    public static void Reset ()
    {
        Engine.Reset ();
        FSM<FSMStates>.ClearInstance ();
        // The two private statics are reset to 0 and 1 so each test starts from the same state. If
        // a field were renamed, GetField would return null and SetValue would throw.
        typeof (RayCasterAudioSource).GetField ("_index", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, 0);
        typeof (RayCasterAudioSource).GetField ("_direction", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, 1);
        Program.AddScenes ();
    }

    public static void Run (float seconds)
    {
        // The frame count is rounded: 0.5 s gives 30 frames, 1.1 s gives 66, and anything under
        // half a frame gives none.
        for (int i = 0; i < Math.Round (seconds / Frame); i++)
            Engine.Frame (Frame);
    }

    // Runs frames until the condition holds and gives the time that took.
    public static float Until (Func<bool> condition, float limit = 30)
    {
        float start = Time.time;
        while (!condition ())
        {
            // The test fails once the limit passes in game time, measured by Time.time.
            Assert.True (Time.time - start < limit, "not reached in " + limit + " s");
            Engine.Frame (Frame);
        }
        return Time.time - start;
    }

    public static void Load (string scene)
    {
        SceneManager.LoadScene (scene);
        Engine.Frame (Frame);
    }

    public static FSMStates State
    {
        get { return FSM<FSMStates>.GetInstance ().GetState (); }
    }

    public static bool Settled (FSMStates state)
    {
        // The null check comes first, so Settled returns false before the state machine exists
        // rather than reading State from null.
        return FSM<FSMStates>.GetInstance () != null && State == state && !FSM<FSMStates>.GetInstance ().IsInTransition ();
    }

    // Main, played by the user's gaze on the start button up to the song.
    public static void Play ()
    {
        Until (() => Settled (FSMStates.StartMenu));
        // A gaze on the start button starts the flow from the menu toward Playing.
        UIManager.Instance.startButton.GetComponent<VRInteractiveItem> ().Over ();
        Until (() => Settled (FSMStates.Playing));
    }

    public static T Add<T> (string name, Transform parent = null) where T : Component
    {
        var go = new GameObject (name);
        // A null parent leaves the object at the root.
        go.transform.parent = parent;
        return go.AddComponent<T> ();
    }

    public static Transform Child (string name, Transform parent = null)
    {
        var go = new GameObject (name);
        go.transform.parent = parent;
        return go.transform;
    }

    public static Animator Animator (GameObject go, string clip = "Clip", float length = 10)
    {
        var animator = go.AddComponent<Animator> ();
        // The controller holds a single clip with the given name and length.
        animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = clip, length = length } } };
        return animator;
    }

    public static Renderer Renderer (GameObject go, string material = "M_Default")
    {
        var renderer = go.AddComponent<Renderer> ();
        renderer.sharedMaterial = new Material (material);
        return renderer;
    }

    public static AudioClip Tone (float hertz, float seconds, int frequency = 8000)
    {
        // The sample count is seconds × rate, so 10 s at 8000 gives 80000 samples, each a sine of
        // amplitude 0.5.
        var samples = new float[(int)(seconds * frequency)];
        for (int i = 0; i < samples.Length; i++)
            samples[i] = 0.5f * Mathf.Sin (2 * Mathf.PI * hertz * i / frequency);
        return new AudioClip ("Tone", samples, frequency);
    }

    public static Gradient Gradient (Color from, Color to)
    {
        var gradient = new Gradient ();
        // Two colour keys at 0 and 1, with alpha 1 at both ends.
        gradient.SetKeys (new[] { new GradientColorKey (from, 0), new GradientColorKey (to, 1) }, new[] { new GradientAlphaKey (1, 0), new GradientAlphaKey (1, 1) });
        return gradient;
    }

    // The controller held at a local position.
    public static void Hold (Vector3 position)
    {
        // Makes the right Touch controller the active one and places it at the given local
        // position.
        OVRInput.activeController = OVRInput.Controller.RTouch;
        OVRInput.localPosition = position;
    }
}
