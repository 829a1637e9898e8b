/*
 * Drives whole scenes through the app's flow and its generic state machine, FSM. The tests cover
 * licence refusal in two languages, the full run from Loading to End2 and back into a new Main,
 * Rift-only loading, pause and resume by Escape or the controller's Back button, and restart. The
 * constructor only resets the world, so each test loads its own scene. The last tests build a bare
 * FSM<Step> with Logged states, which record their enter and exit calls, to pin down the order of
 * exits and enters and which queued request wins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velvotra;
using VRStandardAssets.Utils;
using Alteren;
using Xunit;
using Object = UnityEngine.Object;

public class FlowTests
{
    public FlowTests ()
    {
        World.Reset ();
    }

    [Theory]
    [InlineData ("en_US.UTF-8", "The application cannot be initialized")]
    [InlineData ("fr_FR.UTF-8", "L'application n'est pas permise")]
    public void RefusedLicenceShowsTheErrorAndQuitsWithoutLoadingMain (string lang, string text)
    {
        // LANG picks the message language here. It is restored in finally, so later tests in the
        // same process keep the old value even when an assertion fails.
        string saved = System.Environment.GetEnvironmentVariable ("LANG");
        System.Environment.SetEnvironmentVariable ("LANG", lang);
        try
        {
            World.Load ("Licence");
            // The message is expected by 4.9 s, and the quit request between 4.9 and 5.1 s. Main
            // is never loaded.
            World.Run (4.9f);
            Text error = GameObject.Find ("ErrorMessage").GetComponent<Text> ();
            Assert.Equal (text, error.text);
            Assert.False (Engine.QuitRequested);
            World.Run (0.2f);
            Assert.True (Engine.QuitRequested);
            Assert.Null (Object.FindObjectOfType (typeof (MainManager)));
        }
        finally
        {
            System.Environment.SetEnvironmentVariable ("LANG", saved);
        }
    }

    [Fact]
    public void FlowRunsFromLoadingToTheEndsThenReloadsMain ()
    {
        World.Load ("Main");
        World.Run (0.1f);
        var states = new List<FSMStates> ();
        // The expected list starts with Loading, so the switch into Loading is expected only after
        // this first 0.1 s, once the listener is attached.
        FSM<FSMStates>.GetInstance ().OnStateChanged.AddListener (states.Add);
        MainManager first = MainManager.Instance;
        UIManager ui = UIManager.Instance;

        Assert.True (ui.LoadingScreen.activeSelf);
        World.Until (() => World.Settled (FSMStates.StartMenu));
        Assert.NotNull (GameObject.Find ("Island/terrain"));
        Assert.Null (GameObject.Find ("Rift"));
        Assert.True (ui.StartScreen.activeSelf);

        // Gazing at the start button is expected to reach Instructions about 3 s later and Playing
        // about 6 s after that, each within 0.1 s.
        ui.startButton.GetComponent<VRInteractiveItem> ().Over ();
        float toInstructions = World.Until (() => ui.InstructionsScreen.activeSelf);
        Assert.Equal (3f, toInstructions, 0.1f);
        Assert.True (first.ConfettiGun.activeSelf);
        float toPlaying = World.Until (() => World.Settled (FSMStates.Playing));
        Assert.Equal (6f, toPlaying, 0.1f);
        Assert.True (first.music.isPlaying);

        // Ending the animation by hand is expected to show End1 with the sphere mask at once and
        // End2 about 6 s later. Main is then reloaded as a new MainManager, which NotSame checks.
        first.OnAnimationComplete ();
        World.Run (0.1f);
        Assert.True (ui.End1Screen.activeSelf);
        Assert.True (ui.sphereMaskRenderer.enabled);
        Assert.Equal (6f, World.Until (() => ui.End2Screen.activeSelf), 1.1f);
        World.Until (() => Object.FindObjectOfType (typeof (Reload)) != null, 11);
        World.Until (() => MainManager.Instance != null);
        Assert.NotSame (first, MainManager.Instance);
        Assert.Equal (new[] { FSMStates.Loading, FSMStates.StartMenu, FSMStates.Instructions, FSMStates.Playing, FSMStates.End1, FSMStates.End2 }, states);
    }

    [Fact]
    public void LoadingAddsNoSecondIslandAndTheRiftSceneOnlyOnARift ()
    {
        // The Rift flag and an existing Island are set before loading. The expected result is no
        // Island/terrain and a Rift object, so loading adds no second island and adds the Rift
        // scene.
        OVRPlugin.isOculusRift = true;
        Engine.Build (() => new GameObject ("Island"));
        World.Load ("Main");
        World.Until (() => World.Settled (FSMStates.StartMenu));
        Assert.Null (GameObject.Find ("Island/terrain"));
        Assert.NotNull (GameObject.Find ("Rift"));
    }

    [Fact]
    public void PauseStopsThePlayAndResumeGoesOnFromThePausePoint ()
    {
        World.Load ("Main");
        World.Play ();
        MainManager main = MainManager.Instance;
        UIManager ui = UIManager.Instance;
        World.Run (2);

        // The buttons answer only while paused.
        ui.resumeButton.onClick.Invoke ();
        ui.quitButton.onClick.Invoke ();
        Assert.False (Engine.QuitRequested);

        Engine.Press (KeyCode.Escape);
        World.Until (() => World.Settled (FSMStates.Paused));
        // The music time is saved at the pause. It must not move over 2 s of pause and must resume
        // within 0.1 s of it.
        float pausedAt = main.music.time;
        Assert.False (main.music.isPlaying);
        Assert.True (ui.PauseScreen.activeSelf);
        Assert.True (Camera.main.GetComponent<VREyeRaycaster> ().ShowLineRenderer);
        Assert.False (main.ConfettiGun.activeSelf);
        World.Run (2);
        Assert.Equal (pausedAt, main.music.time);

        ui.resumeButton.onClick.Invoke ();
        World.Until (() => World.Settled (FSMStates.Playing));
        Assert.True (main.music.isPlaying);
        Assert.Equal (pausedAt, main.music.time, 0.1f);
        Assert.False (ui.PauseScreen.activeSelf);

        // Back on the controller pauses too; the quit button works only then.
        ui.quitButton.onClick.Invoke ();
        Assert.False (Engine.QuitRequested);
        // Back is held for one frame and then released, so it acts as a single press.
        OVRInput.held.Add (OVRInput.Button.Back);
        Engine.Frame (World.Frame);
        OVRInput.held.Clear ();
        World.Until (() => World.Settled (FSMStates.Paused));
        ui.quitButton.onClick.Invoke ();
        Assert.True (Engine.QuitRequested);
    }

    [Fact]
    public void EscapeOutsideThePlayDoesNothingAndRestartReloads ()
    {
        World.Load ("Main");
        World.Until (() => World.Settled (FSMStates.StartMenu));
        Engine.Press (KeyCode.Escape);
        // After 1.5 s Escape has still left the state at StartMenu.
        World.Run (1.5f);
        Assert.Equal (FSMStates.StartMenu, World.State);

        UIManager.Instance.startButton.GetComponent<VRInteractiveItem> ().Over ();
        World.Until (() => World.Settled (FSMStates.Playing));
        MainManager first = MainManager.Instance;
        // Escape toggles Playing and Paused both ways. Restart from the pause is expected to bring
        // up a different MainManager.
        Engine.Press (KeyCode.Escape);
        World.Until (() => World.Settled (FSMStates.Paused));
        Engine.Press (KeyCode.Escape);
        World.Until (() => World.Settled (FSMStates.Playing));
        Engine.Press (KeyCode.Escape);
        World.Until (() => World.Settled (FSMStates.Paused));
        UIManager.Instance.restartButton.onClick.Invoke ();
        World.Run (0.1f);
        World.Until (() => MainManager.Instance != null && MainManager.Instance != first);
    }

    public enum Step { Root, A, B, C }

    /// <summary>
    /// Enter logs and then waits 0.5 s. Exit logs and returns null, so it takes no time. This makes
    /// the log order and the run lengths below predictable.
    /// </summary>
    class Logged : IFSMState<Step>
    {
        public List<string> log;

        public override IEnumerator OnEnter ()
        {
            log.Add ("enter " + state);
            yield return new WaitForSeconds (0.5f);
        }

        public override IEnumerator OnExit ()
        {
            log.Add ("exit " + state);
            return null;
        }
    }

    [Fact]
    public void StatesExitDeepestFirstEnterOutermostFirstAndKeepTheLastQueuedRequest ()
    {
        var log = new List<string> ();
        // Clearing the instance first gives this test a fresh FSM<Step> rather than one left from
        // an earlier use of the same type.
        FSM<Step>.ClearInstance ();
        FSM<Step> fsm = FSM<Step>.Instantiate (new GameObject ("Machine"));
        fsm.AddState (Step.A, new Logged { log = log }).AddState (Step.B, new Logged { log = log });
        fsm.AddState (Step.C, new Logged { log = log });
        // A second C is refused with null. Root was never added, so changing to it fails.
        Assert.Null (fsm.AddState (Step.C, new Logged { log = log }));
        Assert.False (fsm.ChangeState (Step.Root));

        // Entering B is expected to enter A first and then B, 0.5 s each. So A is not yet active
        // at once but is active after 1.1 s, and asking for B again fails.
        Assert.True (fsm.ChangeState (Step.B));
        Assert.False (fsm.IsStateActive (Step.A));
        World.Run (1.1f);
        Assert.True (fsm.IsStateActive (Step.A));
        Assert.False (fsm.ChangeState (Step.B));

        // C, B and then A are requested while nothing is running. The log shows B and A exited, C
        // entered and exited, then A entered, so B is dropped for the later A. Exits take no time
        // and the two enters take 1.0 s, inside the 1.2 s run.
        Assert.True (fsm.ChangeState (Step.C));
        Assert.True (fsm.ChangeState (Step.B));
        Assert.True (fsm.ChangeState (Step.A));
        World.Run (1.2f);
        Assert.Equal (Step.A, fsm.GetState ());
        Assert.Equal (Step.C, fsm.GetLastState ());
        Assert.Equal (new[] { "enter A", "enter B", "exit B", "exit A", "enter C", "exit C", "enter A" }, log);
    }

    [Fact]
    public void ReloadLoadsMain ()
    {
        World.Load ("Reload");
        // Reload brings in Main only after time runs; straight after loading there is still no
        // MainManager.
        Assert.Null (MainManager.Instance);
        World.Run (0.1f);
        Assert.NotNull (MainManager.Instance);
    }
}
