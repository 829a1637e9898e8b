/*
 * These tests check party effects in the Main scene. Party spawns Burst prefabs ahead of the
 * confetti gun and Fireworks ahead of the camera, all under fireworksContainer. Balloons spawns
 * balloon prefabs into a BalloonContainer, makes them glow with a SpectrumData drum, and removes
 * them near a height of 90. DiscoBall triggers Explode as it falls and splits into two halves. The
 * constructor resets World and loads Main before each test; each test builds its objects in
 * Engine.Build, sets a pose, then calls methods or steps frames.
 */
using UnityEngine;
using Xunit;

public class PartyTests
{
    /// <summary>
    /// The tests compare with == and exact equality, so this colour must match the configured one
    /// component for component.
    /// </summary>
    static readonly Color red = new Color (1, 0, 0);

    public PartyTests ()
    {
        World.Reset ();
        World.Load ("Main");
    }

    [Fact]
    public void BurstsComeAheadOfTheGunAndFireworksAheadOfTheCamera ()
    {
        Party party = null;
        ConfettiGun gun = null;
        Engine.Build (() =>
        {
            // The burst's expected y of 1 is the height TrackingSpace is given here.
            new GameObject ("TrackingSpace").transform.position = new Vector3 (0, 1, 0);
            gun = World.Add<ConfettiGun> ("Gun");
            World.Animator (gun.gameObject);
            party = World.Add<Party> ("Party");
            World.Animator (party.gameObject);
            party.fireworksContainer = new GameObject ("Fireworks");
            party.burstInstance = Engine.Prefab ("Burst");
            Burst burst = party.burstInstance.AddComponent<Burst> ();
            burst.particleSystem = party.burstInstance.AddComponent<ParticleSystem> ();
            // With playOnAwake off, the system does not start by itself when created, so the
            // particles checked later must come from a started shot.
            burst.particleSystem.playOnAwake = false;
            burst.audioSource = party.burstInstance.AddComponent<AudioSource> ();
            burst.clips = new[] { World.Tone (440, 1) };
            burst.BurstColors = new[] { Color.white, red };
            party.fireworksInstance = Engine.Prefab ("Firework");
            party.fireworksInstance.AddComponent<ParticleSystem> ().playOnAwake = false;
            party.fireworksInstance.AddComponent<Fireworks> ().FireworksColors = new[] { red };
        });
        World.Hold (new Vector3 (0.5f, 0, 0));
        Engine.Frame (World.Frame);

        // Every colour comes up, the last one too.
        for (int i = 0; i < 20; i++)
            party.Burst ();
        party.Fireworks ();
        Engine.Frame (World.Frame);
        Burst shot = party.fireworksContainer.GetComponentInChildren<Burst> ();
        // The first burst under the container is expected at x 0.5, the pose held above, and z
        // 1.5.
        Assert.Equal (new Vector3 (0.5f, 1, 1.5f), shot.transform.position);
        // Each spawned burst is parented to fireworksContainer, so the container alone can find
        // them.
        Assert.Same (party.fireworksContainer.transform, shot.transform.parent);
        Assert.True (shot.audioSource.isPlaying);
        // GetParticles copies at most the array's length, so a result of 2 means at least two
        // particles were alive.
        var particles = new ParticleSystem.Particle[2];
        Assert.Equal (2, shot.particleSystem.GetParticles (particles));
        // Any burst passes this check, as long as its first particle started red.
        Assert.Contains (party.fireworksContainer.GetComponentsInChildren<Burst> (), b => b.particleSystem.GetParticles (particles) == 2 && particles[0].startColor == red);

        Fireworks fireworks = party.fireworksContainer.GetComponentInChildren<Fireworks> ();
        Vector3 spot = fireworks.transform.position;
        Assert.InRange (spot.x, -60, 60);
        Assert.InRange (spot.y, 4, 12);
        // The firework lands at z 100, with x and y picked inside the asserted ranges.
        Assert.Equal (100, spot.z);
        // The firework prefab also has playOnAwake off, so isPlaying shows that Fireworks started
        // it.
        Assert.True (fireworks.GetComponent<ParticleSystem> ().isPlaying);
    }

    [Fact]
    public void BalloonsRiseGrowGlowWithTheDrumAndGoAboveNinety ()
    {
        Balloons balloons = null;
        SpectrumData drum = null;
        Engine.Build (() =>
        {
            drum = World.Add<SpectrumData> ("Drum");
            balloons = World.Add<Balloons> ("Balloons");
            World.Renderer (balloons.gameObject);
            balloons.BalloonsPerSecond = 20;
            GameObject prefab = Engine.Prefab ("Balloon");
            Balloon balloon = prefab.AddComponent<Balloon> ();
            var skin = new GameObject ("Skin");
            skin.transform.parent = prefab.transform;
            balloon.Balloons = new[] { skin.transform };
            balloon.emissiveTargets = new[] { World.Renderer (skin) };
            balloon.BalloonColor = World.Gradient (red, red);
            balloons.BalloonPrefabs = new[] { prefab };
        });
        // Value and MaxValue are both 1, so the drum is at its full level, and the glow is
        // expected at 1.5 times red.
        drum.Value = drum.MaxValue = 1;
        World.Run (2);
        Transform container = GameObject.Find ("BalloonContainer").transform;
        // After two seconds at BalloonsPerSecond 20, the container holds 10 balloons.
        Assert.Equal (10, container.childCount);
        Transform first = container.GetChild (0);
        Assert.Equal (Vector3.one, first.localScale);
        Assert.InRange (first.position.y, 3.5f, 5);
        Assert.InRange (first.position.x, -5, 5);
        Material glow = first.GetComponentInChildren<Renderer> ().material;
        Assert.Equal (red * 1.5f, glow.GetColor ("_EmissionColor"));
        // Reading material puts that instance on the renderer, so sharedMaterial is then the same
        // object, separate from the prefab's material.
        Assert.Same (glow, first.GetComponentInChildren<Renderer> ().sharedMaterial);

        // Spawning stops so the child count can only fall, and the first balloon is moved to just
        // below 90.
        balloons.BalloonsPerSecond = 0;
        first.position = new Vector3 (0, 89.5f, 0);
        World.Run (0.5f);
        Assert.True (first.localScale.x < 1);
        World.Run (1);
        // Unity's bool conversion on an Object is false once it is destroyed, so this shows the
        // balloon was removed about 1.5 s after the move.
        Assert.False (first);
        Assert.Equal (9, container.childCount);
    }

    [Fact]
    public void DiscoBallExplodesNearCameraHeightIntoTwoFallingHalves ()
    {
        DiscoBall ball = null;
        Engine.Build (() =>
        {
            ball = World.Add<DiscoBall> ("DiscoBall");
            ball.transform.position = new Vector3 (0, 6, 5);
            ball.animator = World.Animator (ball.gameObject);
            ball.fallingElement = ball.gameObject.AddComponent<FallingElement> ();
            ball.fallingElement._velocity = new Vector3 (0, -8, 0);
            ball.gameObject.AddComponent<Spinner> ();
            ball.Explosion = World.Add<ParticleSystem> ("Explosion", ball.transform);
            ball.Confettis = World.Add<ParticleSystem> ("Confettis", ball.transform);
            // The explosion starts inactive, so activeSelf after Explode shows that Explode
            // switched it on.
            ball.Explosion.gameObject.SetActive (false);
            ball.TopHalf = Half ("Top", ball.transform);
            ball.BottomHalf = Half ("Bottom", ball.transform);
        });
        World.Run (0.4f);
        Assert.Empty (ball.animator.triggered);
        World.Run (0.3f);
        // Exact equality means Explode is triggered only once, even though frames go on after the
        // drop.
        Assert.Equal (new[] { "Explode" }, ball.animator.triggered);

        // Explode is called directly here, after the trigger check.
        ball.Explode ();
        Assert.True (ball.Explosion.gameObject.activeSelf);
        // The explosion is unparented, so it no longer moves with the ball.
        Assert.Null (ball.Explosion.transform.parent);
        Assert.False (ball.fallingElement.enabled);
        Vector3 top = ball.TopHalf.transform.position, bottom = ball.BottomHalf.transform.position, at = ball.transform.position;
        World.Run (0.2f);
        // Falling stops, so the ball holds its position.
        Assert.Equal (at, ball.transform.position);
        Assert.True (ball.TopHalf.transform.position.y > top.y);
        Assert.True (ball.BottomHalf.transform.position.y < bottom.y);
        // After Explode the top half rises, the bottom half drops, and the bottom half's Spinner
        // has a velocity.
        Assert.NotEqual (Vector3.zero, ball.BottomHalf.GetComponent<Spinner> ().Velocity);
    }

    /// <summary>
    /// Both halves start with FallingElement and Spinner switched off, so they stay still until
    /// Explode.
    /// </summary>
    static GameObject Half (string name, Transform ball)
    {
        FallingElement half = World.Add<FallingElement> (name, ball);
        half.enabled = false;
        half.gameObject.AddComponent<Spinner> ().enabled = false;
        return half.gameObject;
    }
}
