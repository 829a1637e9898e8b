/*
 * A singleton that drives the experience. Start builds FSM<FSMStates> with seven states and enters
 * Loading, and the states call back into ShowInstructions, StartExperience, StopExperience and
 * Reload. Playback position is SeekHead, a 0–1 fraction of the music clip's length. While playing,
 * a coroutine copies the music's time into SeekHead. While stopped, Update pushes SeekHead to
 * every registered MusicFollower, so moving it scrubs them. Escape or the controller Back button
 * switches between Playing and Paused.
 */
using System.Collections;
using System.Collections.Generic;
using Velvotra;
using Velvotra.Pattern;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using TrueClouds;
using VRStandardAssets.Utils;
using Alteren;

public class MainManager : MonoSingleton<MainManager>
{
    [Range (0.0f, 1.0f)]
    public float SeekHead = 0;
    
    public VRCameraFade cameraFade;

    public GameObject ConfettiGun;
    private UIManager _startMenu;

    public AudioSource[] audioTracks;
    public AudioSource music;

    private Coroutine _musicCoroutine;

    private bool _isStarted;

    /// <summary>
    /// This holds the last value synced by the coroutine. If it differs from SeekHead, something
    /// else moved SeekHead, and the audio must be seeked again.
    /// </summary>
    private float _seekHead;
    /// <summary>
    /// This is the music clip's length in seconds. It stays 0 when music is unassigned.
    /// </summary>
    private float _duration;

    private List<MusicFollower> _musicFollowers = new List<MusicFollower>();
    private bool _isPlaying;

    /// <summary>
    /// Converts the fraction to seconds: 0.25 of a 200 s clip is 50 s.
    /// </summary>
    public float SeekHeadTime
    {
        get { return SeekHead * _duration; }
    }

    public bool IsPlaying
    {
        get { return _isPlaying; }
    }

    public CloudCamera cloudCamera;

    public void RegisterMusicFollower (MusicFollower mF)
    {
        // Duplicates are skipped, so each follower receives Play, Pause and Seek only once per
        // call.
        if (_musicFollowers.IndexOf(mF) == -1) {
            _musicFollowers.Add (mF);
        }
    }


    void Start ()
    {
        UIManager.Instance.Init();

        if (music != null)
        {
            _duration = music.clip.length;
        }

        FSM<FSMStates> stateMachine = FSM<FSMStates>.Instantiate(this.gameObject);

        stateMachine.AddState(FSMStates.Loading, new FSMStateLoading());
        stateMachine.AddState(FSMStates.StartMenu, new FSMStateStartMenu());
        stateMachine.AddState (FSMStates.Instructions, new FSMInstructions ());
        stateMachine.AddState(FSMStates.Playing, new FSMStatePlaying());
        stateMachine.AddState(FSMStates.Paused, new FSMStatePaused());
        stateMachine.AddState(FSMStates.End1, new FSMStateEnd1());
        stateMachine.AddState(FSMStates.End2, new FSMStateEnd2());
        stateMachine.ChangeState(FSMStates.Loading, StateTransition.Safe);

        // The gun stays hidden until ShowInstructions or StartExperience turns it on.
        ConfettiGun.SetActive (false);

        if (cloudCamera != null)
        {
            // The cloud camera runs only on Rift.
            cloudCamera.enabled = OVRPlugin.isOculusRift;
        }
    }

    public void ShowInstructions ()
    {
        ConfettiGun.SetActive (true);
        RosaceMotion.Hit (1.0f);

        Camera.main.gameObject.GetComponent<VREyeRaycaster> ().ShowLineRenderer = false;
    }

    public void StartExperience ()
    {
        _isStarted = true;

        // The guard means that entering Playing while already playing, or without music, neither
        // restarts the tracks nor starts a second coroutine.
        if (!_isPlaying && music != null)
        {
            ConfettiGun.SetActive (true);
            _isPlaying = true;

            foreach (AudioSource audioSource in audioTracks)
            {
                audioSource.Play();
            }

            _musicCoroutine = StartCoroutine(_UpdateAnimationPosition());

            foreach (MusicFollower mF in _musicFollowers)
            {
                mF.Play();
            }

            // After play starts, tracks and followers are seeked to SeekHead, so a resume from
            // Paused or after scrubbing continues from that point.
            _updateMusicTime();

            Camera.main.gameObject.GetComponent<VREyeRaycaster>().ShowLineRenderer = false;
        }
    }

    public void StopExperience ()
    {
        _isPlaying = false;

        foreach (AudioSource audioSource in audioTracks)
        {
            audioSource.Pause ();
        }

        this.StopCoroutine (_musicCoroutine);

        foreach (MusicFollower mF in _musicFollowers)
        {
            mF.Pause();
        }

        Camera.main.gameObject.GetComponent<VREyeRaycaster> ().ShowLineRenderer = true;

        ConfettiGun.SetActive (false);
    }

    public void OnAnimationComplete ()
    {
        FSM<FSMStates>.GetInstance ().ChangeState (FSMStates.End1, StateTransition.Safe);
    }

    IEnumerator _UpdateAnimationPosition ()
    {
        // The loop ends when the music time reaches the clip length.
        while (music.time < _duration)
        {
            // When SeekHead was changed elsewhere since the last frame, every track and follower
            // is seeked to it before syncing from music.time again.
            if (_seekHead != SeekHead)
            {
                _updateMusicTime();
                yield return null;
            }

            // For example, a music time of 30 s in a 120 s clip gives SeekHead 0.25. The result is
            // clamped to 0..1.
            SeekHead = _seekHead = Mathf.Max (0, Mathf.Min (1.0f, music.time / _duration));
            
            yield return null;
        }

        this.StopCoroutine (_musicCoroutine);
        _musicCoroutine = null;
    }

    void Update ()
    {
        // While not playing, followers track SeekHead every frame, so changing SeekHead scrubs the
        // visuals.
        if (!_isPlaying)
        {
            foreach (MusicFollower mF in _musicFollowers)
            {
                mF.Seek (SeekHead, _duration);
            }
        }

        if (Input.GetKeyDown (KeyCode.Escape) || OVRInput.Get(OVRInput.Button.Back))
        {
            OnPauseRequest();
        }
    }

    public void Reload ()
    {
        FSM<FSMStates>.Reset ();
        SceneManager.LoadScene("Reload");
    }

    private void OnPauseRequest()
    {
        // Only Playing and Paused respond to the pause request; every other state ignores it.
        if (FSM<FSMStates>.GetInstance ().GetState () == FSMStates.Playing)
        {
            FSM<FSMStates>.GetInstance ().ChangeState (FSMStates.Paused, StateTransition.Safe);
        }
        else if (FSM<FSMStates>.GetInstance ().GetState () == FSMStates.Paused)
        {
            FSM<FSMStates>.GetInstance ().ChangeState (FSMStates.Playing, StateTransition.Safe);
        }
    }

    void _updateMusicTime ()
    {
        // SeekHead is clamped first, so tracks and followers all receive the same time within the
        // clip.
        SeekHead = Mathf.Max (0, Mathf.Min (1.0f, SeekHead));
        _seekHead = SeekHead;

        float seekTime = _duration * SeekHead;

        foreach (AudioSource audioSource in audioTracks)
        {
            audioSource.time = seekTime;
        }

        foreach (MusicFollower mF in _musicFollowers)
        {
            mF.Seek (SeekHead, _duration);
        }
    }
}
