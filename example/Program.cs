// The start: does the engine's host part for the scripts. It registers the build's scenes, built in
// code with only the objects and fields that the scripts look up, then runs frames as the headset
// does, playing the user (a gaze on the start button) and the song's timeline (its end cue).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velvotra;
using VRStandardAssets.Utils;
using Alteren;
using Object = UnityEngine.Object;

public static class Program
{
    public const float FrameTime = 1f / 60f;
    public const int SongFrequency = 8000;

    // `dotnet run --project example` starts at the licence scene; `-- Main` starts behind it.
    public static int Main (string[] args)
    {
        // The scene list has to be filled before any load, because QueueScene logs an error and
        // loads nothing for a name it does not hold. The same happens when the name given in args
        // is unknown, and the loop then runs with an empty world.
        AddScenes ();
        // LoadScene only queues the load. The engine builds the scene at the end of the first
        // Frame, so its scripts get Start on the second frame.
        SceneManager.LoadScene (args.Length > 0 ? args[0] : "Licence");

        // The four flags make each simulated event or printed line happen once. back ends the run.
        FSM<FSMStates> machine = null;
        bool refused = false, gazed = false, ended = false, reloaded = false, back = false;
        // 120 / FrameTime is about 7200 frames, two minutes of game time. The loop also stops
        // early on Application.Quit or once back is set.
        for (int frame = 0; frame < 120 / FrameTime && !Engine.QuitRequested && !back; frame++)
        {
            Engine.Frame (FrameTime);

            // Each Main builds its own state machine; its state changes are printed.
            if (FSM<FSMStates>.GetInstance () != null && FSM<FSMStates>.GetInstance () != machine)
            {
                machine = FSM<FSMStates>.GetInstance ();
                machine.OnStateChanged.AddListener (state =>
                {
                    Console.WriteLine ("{0,6:0.00} s  {1}", Time.time, state);
                    // back turns true only for a Loading state reached after a Reload object has
                    // been seen, and that ends the loop. The Loading state of the first start
                    // doesn't end it because reloaded is still false.
                    back = reloaded && state == FSMStates.Loading;
                });
            }

            var check = (EntitlementCheck)Object.FindObjectOfType (typeof (EntitlementCheck));
            // `check &&` uses UnityEngine.Object's bool conversion, which is false when none is
            // found. The error Text starts inactive in the Licence scene, so its text is printed
            // only once it has been shown.
            if (check && check.errorMessage.gameObject.activeSelf && !refused)
            {
                Console.WriteLine ("{0,6:0.00} s  {1}", Time.time, check.errorMessage.text);
                refused = true;
            }

            // The user looks at the start button once the start menu shows.
            if (machine != null && machine.GetState () == FSMStates.StartMenu && !gazed)
            {
                // GetComponent finds the VRInteractiveItem that GazeButton below put on the
                // button's object. gazed keeps this to a single Over call.
                UIManager.Instance.startButton.GetComponent<VRInteractiveItem> ().Over ();
                gazed = true;
            }

            // The song's last animation event.
            MainManager main = MainManager.Instance;
            // The source's time stops at the clip's length, here 160000 / 8000 = 20 s. So >= holds
            // from the frame playback reaches the end, and ended keeps OnAnimationComplete to one
            // call.
            if (main && !ended && main.music.time >= main.music.clip.length)
            {
                main.OnAnimationComplete ();
                ended = true;
            }

            // |= keeps the flag set after a later load destroys the Reload object, which the
            // Loading check in the listener depends on.
            reloaded |= Object.FindObjectOfType (typeof (Reload)) != null;
        }
        if (Engine.QuitRequested)
            Console.WriteLine ("{0,6:0.00} s  quit", Time.time);
        return 0;
    }

    public static void AddScenes ()
    {
        // Holds only the entitlement check and its error Text. The Text starts inactive so that
        // Main can tell when it is shown.
        Engine.AddScene ("Licence", () =>
        {
            var check = new GameObject ("EntitlementCheck").AddComponent<EntitlementCheck> ();
            check.errorMessage = new GameObject ("ErrorMessage").AddComponent<Text> ();
            check.errorMessage.gameObject.SetActive (false);
        });
        Engine.AddScene ("Main", BuildMain);
        Engine.AddScene ("Reload", () => new GameObject ("Reload").AddComponent<Reload> ());
        Engine.AddScene ("Alteren/Scenes/Island", () =>
        {
            var island = new GameObject ("Island");
            new GameObject ("terrain").transform.parent = island.transform;
            new GameObject ("groundElements").transform.parent = island.transform;
        });
        Engine.AddScene ("Alteren/Scenes/Rift", () =>
        {
            var rift = new GameObject ("Rift").AddComponent<Rift> ();
            // The controller holds one clip, named Rift, 20 s long. The stub Animator runs no
            // states, so the clip is only data here.
            rift.gameObject.AddComponent<Animator> ().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Rift", length = 20 } } };
            rift.nightFog = new GameObject ("NightFog").AddComponent<ParticleSystem> ();
            rift.nightFog.transform.parent = rift.transform;
        });
    }

    static void BuildMain ()
    {
        var camera = new GameObject ("Main Camera");
        camera.AddComponent<Camera> ();
        camera.AddComponent<VREyeRaycaster> ();

        // The song: 20 s of a 220 Hz tone.
        var samples = new float[20 * SongFrequency];
        // Sample i lies at i / 8000 s, so one 220 Hz cycle spans about 36.4 samples. The 160000
        // samples give the 20 s at amplitude 0.5.
        for (int i = 0; i < samples.Length; i++)
            samples[i] = 0.5f * Mathf.Sin (2 * Mathf.PI * 220 * i / SongFrequency);
        var manager = new GameObject ("MainManager").AddComponent<MainManager> ();
        manager.music = manager.gameObject.AddComponent<AudioSource> ();
        // Setting clip resets the source's time to 0. The clip's length is samples / frequency,
        // 160000 / 8000 = 20 s.
        manager.music.clip = new AudioClip ("Song", samples, SongFrequency);
        // audioTracks holds the same source as music, not a second one.
        manager.audioTracks = new[] { manager.music };
        manager.ConfettiGun = new GameObject ("ConfettiGun");

        var ui = new GameObject ("UIManager").AddComponent<UIManager> ();
        ui.LoadingScreen = new GameObject ("LoadingScreen");
        ui.StartScreen = new GameObject ("StartScreen");
        ui.InstructionsScreen = new GameObject ("InstructionsScreen");
        ui.PauseScreen = new GameObject ("PauseScreen");
        ui.End1Screen = new GameObject ("End1Screen");
        ui.End2Screen = new GameObject ("End2Screen");
        // Each menu button is built by GazeButton below.
        ui.startButton = GazeButton ("StartButton");
        ui.resumeButton = GazeButton ("ResumeButton");
        ui.restartButton = GazeButton ("RestartButton");
        ui.quitButton = GazeButton ("QuitButton");
        ui.canvasGroup = ui.gameObject.AddComponent<CanvasGroup> ();
        ui.sphereMaskRenderer = new GameObject ("SphereMask").AddComponent<Renderer> ();
        ui.sphereMaskRenderer.sharedMaterial = new Material ("M_SphereMask");

        var rosace = new GameObject ("Rosace").AddComponent<RosaceMotion> ();
        rosace.gameObject.AddComponent<Renderer> ().sharedMaterial = new Material ("M_Rosace");
        rosace.pointLight = rosace.gameObject.AddComponent<Light> ();
    }

    /// <summary>
    /// Puts a VRInteractiveItem, a GazeButton whose selectionRadial is a SelectionRadial, and the
    /// returned Button all on one new GameObject.
    /// </summary>
    static Button GazeButton (string name)
    {
        var go = new GameObject (name);
        go.AddComponent<VRInteractiveItem> ();
        go.AddComponent<GazeButton> ().selectionRadial = go.AddComponent<SelectionRadial> ();
        return go.AddComponent<Button> ();
    }
}
