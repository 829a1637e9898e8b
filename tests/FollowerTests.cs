/*
 * These tests check that MusicFollower keeps an Animator in step with the song's head. Each test
 * builds followers through the Follower helper, steps frames with World.Run or Engine.Frame, and
 * then checks the Animator's playedTime, enabled flag and triggers. The first test covers preview,
 * play, seek and pause. The second covers seeking in seconds against seeking by fraction, and a
 * clip name the Animator lacks. The third covers a follower that is switched on again while the
 * music plays.
 */
using UnityEngine;
using Xunit;

public class FollowerTests
{
    public FollowerTests ()
    {
        // xUnit builds a new instance of the class for each test, so this reset runs before every
        // test.
        World.Reset ();
    }

    /// <summary>
    /// The length argument is the clip's length in seconds, as the 5 s clip in the seek test shows.
    /// </summary>
    static MusicFollower Follower (string clip, float length)
    {
        MusicFollower follower = null;
        Engine.Build (() =>
        {
            follower = new GameObject ("Follower").AddComponent<MusicFollower> ();
            World.Animator (follower.gameObject, clip, length);
        });
        return follower;
    }

    [Fact]
    public void FollowersPlayPauseAndSeekWithTheHead ()
    {
        World.Load ("Main");
        MusicFollower follower = Follower ("Song", 20);
        Animator animator = follower.GetComponent<Animator> ();
        World.Run (0.1f);

        // While not playing, followers preview SeekHead each frame.
        MainManager.Instance.SeekHead = 0.25f;
        World.Run (0.1f);
        Assert.Equal (0.25f, animator.playedTime);

        World.Play ();
        Assert.Contains ("StartMusic", animator.triggered);
        // Play starts the music at the previewed head: 0.25 of the song is 5 s, which puts the
        // song's length at 20 s.
        Assert.Equal (5f, MainManager.Instance.music.time, 0.1f);

        // An edit of SeekHead seeks the tracks and the followers; then SeekHead follows the music.
        MainManager.Instance.SeekHead = 0.5f;
        // A single frame is enough for the edit to reach both the music time and the Animator.
        Engine.Frame (World.Frame);
        Assert.Equal (10f, MainManager.Instance.music.time, 0.05f);
        Assert.Equal (0.5f, animator.playedTime, 0.01f);
        // Two seconds of play move the music from 10 s to 12 s, and 12 of 20 s is the 0.6 asserted
        // next.
        World.Run (2);
        Assert.Equal (0.6f, MainManager.Instance.SeekHead, 0.01f);

        Engine.Press (KeyCode.Escape);
        World.Until (() => World.Settled (Alteren.FSMStates.Paused));
        Assert.False (animator.enabled);
        Engine.Press (KeyCode.Escape);
        World.Until (() => World.Settled (Alteren.FSMStates.Playing));
        Assert.True (animator.enabled);
        // Single means resuming from pause does not fire StartMusic a second time.
        Assert.Single (animator.triggered);
    }

    [Fact]
    public void SeekingGoesBySecondsOrPercentAndAnAbsentClipRemovesTheFollower ()
    {
        World.Load ("Main");
        MusicFollower seconds = Follower ("Short", 5);
        MusicFollower percent = Follower ("Long", 40);
        percent.useSeconds = false;
        MusicFollower absent = Follower ("Other", 5);
        absent.AnimationClipName = "Missing";
        World.Run (0.1f);
        // The Animator only has the clip Other, so naming Missing makes the component remove
        // itself within one frame.
        Assert.Null (absent.gameObject.GetComponent<MusicFollower> ());

        // 0.1 of a 20 s song is 2 s, 0.4 of the 5 s clip; in percent the fraction is kept.
        seconds.Seek (0.1f, 20);
        percent.Seek (0.1f, 20);
        Assert.Equal (0.4f, seconds.GetComponent<Animator> ().playedTime, 0.001f);
        Assert.Equal (0.1f, percent.GetComponent<Animator> ().playedTime, 0.001f);
        // 0.5 of 20 s is 10 s, which is past the end of the 5 s clip, and playedTime stops at 1,
        // the clip's end.
        seconds.Seek (0.5f, 20);
        Assert.Equal (1f, seconds.GetComponent<Animator> ().playedTime);
    }

    [Fact]
    public void AFollowerEnabledWhilePlayingCatchesUpWithTheHead ()
    {
        World.Load ("Main");
        World.Play ();
        System.IO.TextWriter console = System.Console.Out;
        var log = new System.IO.StringWriter ();
        // Console output is captured while a follower is built during play, so any exception it
        // logs fails the test.
        System.Console.SetOut (log);
        MusicFollower follower = Follower ("Song", 20);
        World.Run (0.1f);
        System.Console.SetOut (console);
        Assert.DoesNotContain ("Exception", log.ToString ());
        follower.gameObject.SetActive (false);
        World.Run (1);
        MainManager.Instance.SeekHead = 0.75f;
        World.Run (0.1f);
        follower.gameObject.SetActive (true);
        // No frame runs between activation and the assert, so the catch-up to 0.75 happens during
        // SetActive itself.
        Assert.Equal (0.75f, follower.GetComponent<Animator> ().playedTime, 0.01f);
    }
}
