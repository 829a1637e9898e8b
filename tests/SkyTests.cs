/*
 * These tests check the sky sequence in the Main scene. Sky switches on the tube man, and Voices
 * shows lips and eyes with an intensity and neighbouring colours. Dolphin fires Rotate on a timer,
 * and Snakes activates one SnakeBehavior by index. FlappyBird grows in, SinusoidalMotion bobs, and
 * BraidingPath places Phoenix children and replaces their trails. The constructor resets World and
 * loads Main; each test builds in Engine.Build and runs frames with World.Run or World.Until.
 */
using UnityEngine;
using Xunit;

public class SkyTests
{
    public SkyTests ()
    {
        World.Reset ();
        World.Load ("Main");
    }

    [Fact]
    public void SkyVoicesAndTheDolphinAnswerTheirCues ()
    {
        Sky sky = null;
        Voices voices = null;
        Dolphin dolphin = null;
        Engine.Build (() =>
        {
            sky = World.Add<Sky> ("Sky");
            World.Animator (sky.gameObject);
            sky.TubeManAnimator = World.Animator (new GameObject ("TubeMan"));
            sky.TubeManAnimator.enabled = false;
            voices = World.Add<Voices> ("Voices", sky.transform);
            World.Animator (voices.gameObject);
            voices.Colors = new[] { new Color (1, 0, 0), new Color (0, 1, 0), new Color (0, 0, 1) };
            World.Renderer (World.Child ("Lips", voices.transform).gameObject);
            World.Renderer (World.Child ("Eyes", voices.transform).gameObject);
            dolphin = World.Add<Dolphin> ("Dolphin");
            dolphin.animator = World.Animator (dolphin.gameObject);
        });
        Engine.Frame (World.Frame);

        sky.EnterSky ();
        Assert.True (sky.TubeManAnimator.enabled);

        // The renderers come back in child order, so index 0 is Lips and index 1 is Eyes.
        Renderer[] renderers = voices.GetComponentsInChildren<Renderer> ();
        // The lips stay hidden until a voice animation plays.
        Assert.False (renderers[0].enabled);
        voices.Intensity = 2;
        voices.PlayAnimation ("Sing");
        Engine.Frame (World.Frame);
        Assert.True (renderers[1].enabled);
        // Intensity 2 is expected to show as 0.25 on the lips' _Intensity.
        Assert.Equal (0.25f, renderers[0].material.GetFloat ("_Intensity"));
        Assert.Equal (new[] { "Sing" }, voices.GetComponent<Animator> ().triggered);
        int first = System.Array.IndexOf (voices.Colors, renderers[0].material.color);
        // The eyes take the colour after the lips' colour, wrapping, so lips on blue means eyes on
        // red.
        Assert.Equal (voices.Colors[(first + 1) % 3], renderers[1].material.color);

        World.Run (0.9f);
        // The dolphin's first Rotate comes between 0.9 s and 1.1 s.
        Assert.Empty (dolphin.animator.triggered);
        World.Run (0.2f);
        Assert.Equal (new[] { "Rotate" }, dolphin.animator.triggered);
        float wait = World.Until (() => dolphin.animator.triggered.Count == 2, 21);
        // Taking wait as the time Until waited, Rotate fired at most 0.2 s before the wait began,
        // so wait + 0.2 bounds the gap between the two triggers from above.
        Assert.InRange (wait + 0.2f, 5, 20.1f);
    }

    [Fact]
    public void TheSnakeCueSlithersSnakeIOnly ()
    {
        Snakes snakes = null;
        Engine.Build (() =>
        {
            snakes = World.Add<Snakes> ("Snakes");
            World.Animator (snakes.gameObject);
            for (int i = 0; i < 3; i++)
            {
                SnakeBehavior snake = World.Add<SnakeBehavior> ("Snake" + i, snakes.transform);
                World.Animator (snake.gameObject);
                snake.gameObject.SetActive (false);
            }
        });
        Engine.Frame (World.Frame);
        snakes.PlaySnake (1);
        // Passing true includes inactive children, so the two snakes that stay off are still
        // found.
        SnakeBehavior[] all = snakes.GetComponentsInChildren<SnakeBehavior> (true);
        Assert.True (all[1].gameObject.activeSelf);
        Assert.Equal (new[] { "Slither" }, all[1].GetComponent<Animator> ().triggered);
        Assert.False (all[0].gameObject.activeSelf);
        Assert.False (all[2].gameObject.activeSelf);
        Assert.Empty (all[2].GetComponent<Animator> ().triggered);
    }

    [Fact]
    public void BirdsGrowInPhoenixesFlyTheBraidAndTheirTrailsFollow ()
    {
        FlappyBird bird = null;
        BraidingPath braid = null;
        SinusoidalMotion bob = null;
        Engine.Build (() =>
        {
            bird = World.Add<FlappyBird> ("Bird");
            bird.mesh = World.Renderer (bird.gameObject).gameObject;
            braid = World.Add<BraidingPath> ("Braid");
            braid.children = new[] { Phoenix (braid.transform), Phoenix (braid.transform) };
            braid.BraidWidth = 2;
            braid.BraidTime = 3;
            bob = World.Add<SinusoidalMotion> ("Bob");
            bob.Activated = true;
            bob.SecondsPerLoop = 1;
        });
        Engine.Frame (World.Frame);
        // After its first frame, the bird starts at zero scale.
        Assert.Equal (Vector3.zero, bird.transform.localScale);
        // One frame has already run, so this brings the total to a quarter of the 1 s loop, where
        // the bob reaches y 4.
        World.Run (0.25f - World.Frame);
        Assert.Equal (new Vector3 (0, 4, 0), bob.transform.localPosition);
        World.Run (0.75f);
        Assert.InRange (bird.transform.localScale.x, 0.8f, 1.2f);
        // About a second in, the bird has grown to roughly scale 1, evenly on x and y.
        Assert.Equal (bird.transform.localScale.x, bird.transform.localScale.y);

        // Phoenixes sit half a loop apart on the braid, with the braid's trail width and time.
        Phoenix one = braid.children[0], two = braid.children[1];
        // The two phoenixes mirror each other in x.
        Assert.Equal (-one.transform.localPosition.x, two.transform.localPosition.x, 0.001f);
        // The braid replaces the 0.25 width the helper set with 0.5, and the trail time becomes
        // BraidTime, 3.
        Assert.Equal (0.5f, one.trail.widthMultiplier);
        Assert.Equal (3, one.trail.time);
        // BodyColor is applied to material 0, the body slot set in the helper.
        Assert.Equal (new Color (1, 0, 0), one.mesh.materials[0].color);
        Assert.Contains ("Fly", one.animator.triggered);

        TrailRenderer old = one.trail;
        braid.DropTrails ();
        Assert.NotSame (old, one.trail);
        Assert.Null (old.transform.parent);
        // DropTrails detaches the old trail to the scene root and gives each phoenix a new trail
        // as its child.
        Assert.Same (one.transform, one.trail.transform.parent);
    }

    static Phoenix Phoenix (Transform braid)
    {
        Phoenix phoenix = World.Add<Phoenix> ("Phoenix", braid);
        phoenix.Flying = true;
        phoenix.BodyColor = new Color (1, 0, 0);
        phoenix.animator = World.Animator (phoenix.gameObject);
        phoenix.mesh = phoenix.gameObject.AddComponent<Renderer> ();
        // Slot 0 is the body material and slot 1 the emissive one, and the colour check reads slot
        // 0.
        phoenix.mesh.sharedMaterials = new[] { new Material ("M_PhoenixBody"), new Material ("M_PhoenixEmissive") };
        phoenix.trail = World.Add<TrailRenderer> ("Trail", phoenix.transform);
        phoenix.trail.widthMultiplier = 0.25f;
        return phoenix;
    }
}
