/*
 * These are the states of the game flow, keyed by FSMStates and run through the shared
 * FSM<FSMStates> instance. Each state's OnEnter and OnExit coroutines show and hide UIManager
 * screens and call into MainManager. Most states move the flow on by calling ChangeState
 * themselves: Loading goes to StartMenu, the start button to Instructions, Instructions to Playing
 * after a wait, and End1 to End2 and then to a reload. Playing and Paused switch back and forth
 * through the pause buttons and MainManager's pause request. The states that add button listeners
 * in OnEnter remove the same handlers in OnExit.
 */
using System.Collections;
using System.Collections.Generic;
using Velvotra;
using Velvotra.Pattern;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Alteren
{
    /// <summary>
    /// Only a constructor is declared here; it hands the GameObject to the generic base.
    /// </summary>
    class FSM : FSM<FSMStates>
    {
        private FSM (GameObject o) : base (o)
        {
        }
    }

    public class FSMInstructions : IFSMState<FSMStates>
    {
        public override IEnumerator OnEnter ()
        {
            MainManager.Instance.ShowInstructions ();
            UIManager.Instance.ShowScreen (UIManager.Screen.Instructions);
            // The total wait is 1.0 + duration: 0.5 s in the editor (1.0 - 0.5) and 6 s in a build
            // (1.0 + 5.0).
            float duration = Application.isEditor ? -0.5f : 5.0f;
            yield return new WaitForSeconds (1.0f + duration);
            UIManager.Instance.HideScreen ();
            FSM<FSMStates>.GetInstance ().ChangeState (FSMStates.Playing, StateTransition.Safe);
        }

        public override IEnumerator OnExit ()
        {
            return null;
        }
    }

    public class FSMStateEnd1 : IFSMState<FSMStates>
    {
        public override IEnumerator OnEnter ()
        {
            UIManager.Instance.CameraFadeIn ();
            UIManager.Instance.ShowScreen (UIManager.Screen.End1);
            // The End1 screen stays up for 6 s; OnExit hides it and waits 1 s.
            yield return new WaitForSeconds (6.0f);
            FSM<FSMStates>.GetInstance ().ChangeState (FSMStates.End2, StateTransition.Safe);
        }

        public override IEnumerator OnExit ()
        {
            UIManager.Instance.HideScreen ();
            yield return new WaitForSeconds (1.0f);
        }
    }

    public class FSMStateEnd2 : IFSMState<FSMStates>
    {
        public override IEnumerator OnEnter ()
        {
            UIManager.Instance.ShowScreen (UIManager.Screen.End2);
            yield return new WaitForSeconds (9.0f);
            UIManager.Instance.HideScreen ();
            yield return new WaitForSeconds (1.0f);
            // Reload resets the FSM and loads the Reload scene, which ends the End2 state's
            // sequence.
            MainManager.Instance.Reload ();
        }

        public override IEnumerator OnExit ()
        {
            return null;
        }
    }

    public class FSMStateLoading : IFSMState<FSMStates>
    {
        public override IEnumerator OnEnter ()
        {
            UIManager.Instance.ShowScreen (UIManager.Screen.Loading);
            yield return new WaitForSeconds (1.0f);
            // LoadIsland runs as a separate coroutine on the FSM's runner. OnEnter therefore ends
            // one frame later while loading goes on, and LoadIsland's own ChangeState to StartMenu
            // leaves this state.
            FSM<FSMStates>.GetInstance().GetRunner().StartCoroutine(LoadIsland());
            yield return null;
        }

        IEnumerator LoadIsland ()
        {
            // The Island scene is loaded additively only when neither of these root objects exists
            // yet, so an island already in the hierarchy is not loaded a second time.
            if (GameObject.Find ("Island") == null && GameObject.Find ("smallIslands") == null)
            {
                AsyncOperation asyncLoad = SceneManager.LoadSceneAsync ("Alteren/Scenes/Island", LoadSceneMode.Additive);
                // Polls the async load once per end of frame until it reports done.
                while (!asyncLoad.isDone)
                {
                    yield return new WaitForEndOfFrame ();
                }
            }

            // The Rift scene is added only on Rift hardware and only when no Rift object is
            // present.
            if (OVRPlugin.isOculusRift && GameObject.Find ("Rift") == null)
            {
                AsyncOperation asyncLoad = SceneManager.LoadSceneAsync ("Alteren/Scenes/Rift", LoadSceneMode.Additive);
                while (!asyncLoad.isDone)
                {
                    yield return new WaitForEndOfFrame ();
                }
            }

            FSM<FSMStates>.GetInstance().ChangeState(FSMStates.StartMenu, StateTransition.Safe);
        }
        
        public override IEnumerator OnExit ()
        {
            UIManager.Instance.CameraFadeOut ();
            UIManager.Instance.HideScreen ();
            yield return new WaitForSeconds (1.0f);
        }
    }

    public class FSMStatePaused : IFSMState<FSMStates>
    {
        public override IEnumerator OnEnter ()
        {
            MainManager.Instance.StopExperience ();
            // These handlers are removed in OnExit with the same method groups. If they were not,
            // each later entry into Paused would add another copy, and one click would fire
            // several times.
            UIManager.Instance.resumeButton.onClick.AddListener (OnResume);
            UIManager.Instance.restartButton.onClick.AddListener (OnRestart);
            UIManager.Instance.quitButton.onClick.AddListener (OnQuit);
            UIManager.Instance.ShowScreen (UIManager.Screen.Pause);
            yield return new WaitForSeconds (1.0f);
        }

        public override IEnumerator OnExit ()
        {
            UIManager.Instance.resumeButton.onClick.RemoveListener (OnResume);
            UIManager.Instance.restartButton.onClick.RemoveListener (OnRestart);
            UIManager.Instance.quitButton.onClick.RemoveListener (OnQuit);
            UIManager.Instance.HideScreen ();
            yield return new WaitForSeconds (1.0f);
        }

        void OnResume ()
        {
            FSM<FSMStates>.GetInstance ().ChangeState (FSMStates.Playing, StateTransition.Safe);
        }

        void OnQuit ()
        {
            Application.Quit ();
        }

        void OnRestart ()
        {
            // Restart goes directly to Reload, not through ChangeState.
            MainManager.Instance.Reload ();
        }
    }

    public class FSMStatePlaying : IFSMState<FSMStates>
    {
        public override IEnumerator OnEnter ()
        {
            // Both the first entry from Instructions and a resume from Paused arrive here.
            // StartExperience seeks to the current SeekHead, so play resumes where it stopped.
            MainManager.Instance.StartExperience ();
            yield return null;
        }

        public override IEnumerator OnExit ()
        {
            yield return null;
        }
    }

    public class FSMStateStartMenu : IFSMState<FSMStates>
    {
        public override IEnumerator OnEnter ()
        {
            // The listener is removed in OnExit, so OnPlay fires only while the start menu is the
            // current state.
            UIManager.Instance.startButton.onClick.AddListener (OnPlay);
            UIManager.Instance.ShowScreen (UIManager.Screen.Start);
            yield return new WaitForSeconds (1.0f);
        }
        
        public override IEnumerator OnExit ()
        {
            UIManager.Instance.startButton.onClick.RemoveListener (OnPlay);
            UIManager.Instance.HideScreen ();
            yield return new WaitForSeconds (1.0f);
        }

        void OnPlay ()
        {
            FSM<FSMStates>.GetInstance().ChangeState(FSMStates.Instructions, StateTransition.Safe);
        }
    }
}
