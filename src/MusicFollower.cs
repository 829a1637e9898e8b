/*
 * Drives an Animator clip in step with MainManager playback. Setup picks the named clip, or the
 * controller's first clip when no name is given, and removes this component if no clip matches.
 * Update registers the follower with MainManager once an instance exists and then seeks to the
 * current head time. Play, Pause, Resume and Seek are called from outside.
 */
using UnityEngine;
using Velvotra.Pattern;

public class MusicFollower : MonoBehaviour
{
    public string AnimationClipName = string.Empty;
    public bool useSeconds = true;

    private Animator _animator;
    private AnimationClip _animationClip;
    private float _duration;

    private bool _isRegistered;
    private bool _isPlaying;
    private bool _isPaused;

    void Start()
    {
        MusicFollower_Start();
    }

    public void MusicFollower_Start()
    {
        _animator = GetComponent<Animator>();

        if (_animator)
        {
            RuntimeAnimatorController ac = _animator.runtimeAnimatorController;

            if (AnimationClipName == string.Empty)
                AnimationClipName = ac.animationClips[0].name;

            foreach (AnimationClip clip in ac.animationClips)
            {
                if (clip.name.Equals(AnimationClipName))
                {
                    _animationClip = clip;
                    _duration = clip.length;
                    break;
                }
            }

            if (_animationClip == null)
                DestroyImmediate(this);
        }
    }

    public void Play()
    {
        // A paused follower resumes where the Animator stopped instead of firing the StartMusic
        // trigger again.
        if (_isPaused)
        {
            Resume();
        }
        else if (_animator != null)
        {
            _animator.SetTrigger("StartMusic");
            _isPlaying = true;
        }
    }

    public void Pause()
    {
        if (_isPlaying)
        {
            _isPaused = true;
            // Disabling the Animator freezes its state. Pause does nothing before Play has run.
            _animator.enabled = false;
        }
    }

    public void Resume()
    {
        if (_isPlaying)
        {
            _isPaused = false;
            _animator.enabled = true;
        }
    }

    public void Seek(float percent, float baseDuration)
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }

        // With useSeconds, percent scales baseDuration into seconds, which are then measured
        // against this clip. For example, 0.5 of 120 s gives 60 s, which clamps to the end of a 10
        // s clip. Otherwise percent is applied directly as normalized time.
        if (useSeconds)
            Seek(percent * baseDuration);
        else
            _animator.Play(AnimationClipName, 0, percent);
    }

    public void Seek(float time)
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }

        // Time is normalized by clip length, so 4 s on a 10 s clip plays from 0.4.
        float percent = Mathf.Clamp01(time / _duration);
        _animator.Play(AnimationClipName, 0, percent);
    }

    void Update()
    {
        MusicFollower_Update();
    }

    void OnEnable()
    {
        // Re-enabled during playback, the animation jumps to the current head time rather than
        // replaying from the start. Before registration there may be no manager or Animator yet,
        // and registration makes this seek itself.
        if (_isRegistered && MainManager.Instance.IsPlaying)
        {
            Seek(MainManager.Instance.SeekHeadTime);
        }
    }

    public void MusicFollower_Update()
    {
        if (MainManager.Instance != null && !_isRegistered)
        {
            MainManager.Instance.RegisterMusicFollower(this);
            // The flag is set before OnEnable runs, so that its seek takes place and registration
            // happens only once.
            _isRegistered = true;
            OnEnable();
        }
    }
}
