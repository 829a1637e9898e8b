/*
 * Builds Main with a confetti gun that carries its own firefly emitter and a Fireflies spawner
 * holding a firefly prefab. It then moves time forward with World.Run and checks how firefly
 * groups are spawned and sized, how the gun's emission rate falls after a burst, how the held
 * controller position tints every firefly through one shared material, how a group that is turned
 * off finishes and is removed, and how the gun moves. The gun and fireflies fields are filled
 * inside the constructor's Build callback. Group and Rate read back the state the assertions
 * compare.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FirefliesTests
{
    Fireflies fireflies;
    ConfettiGun gun;
    /// <summary>
    /// Spawned fireflies are expected to cycle through these three gradients by index, so the
    /// fourth opening firefly reuses the first.
    /// </summary>
    readonly Gradient[] gradients = { World.Gradient (Color.black, Color.white), World.Gradient (Color.white, Color.white), World.Gradient (Color.black, Color.black) };

    // Main with the confetti gun, whose firefly emitter starts first and so is the master, and the
    // fireflies with their prefab.
    public FirefliesTests ()
    {
        World.Reset ();
        World.Load ("Main");
        Engine.Build (() =>
        {
            new GameObject ("TrackingSpace");
            World.Add<MotionManager> ("MotionManager");
            gun = Firefly (new GameObject ("Gun")).AddComponent<ConfettiGun> ();
            World.Animator (gun.gameObject);
            gun.Fireflies = gun.GetComponent<FirefliesMotion> ();
            gun.Fireflies.Colors = gradients[0];
            gun.Confettis = World.Add<ParticleSystem> ("Confettis", gun.transform);
            gun.Confettis.playOnAwake = false;
            fireflies = World.Add<Fireflies> ("Fireflies");
            World.Animator (fireflies.gameObject);
            fireflies.PrefabInstance = Firefly (Engine.Prefab ("Firefly"));
            fireflies.FireflyGradientColors = gradients;
        });
        Engine.Frame (World.Frame);
    }

    /// <summary>
    /// The gun and the prefab are both built here, so the master emitter and every spawned firefly
    /// share the same parts: motion, particle system, renderer, auto-destroy and an Orb child with
    /// its own renderer.
    /// </summary>
    static GameObject Firefly (GameObject go)
    {
        FirefliesMotion motion = go.AddComponent<FirefliesMotion> ();
        motion.particleSystem = go.AddComponent<ParticleSystem> ();
        World.Renderer (go, "M_Firefly");
        go.AddComponent<ParticleSystemAutoDestroy> ();
        motion.Orb = new GameObject ("Orb");
        motion.Orb.transform.parent = go.transform;
        World.Renderer (motion.Orb, "M_Orb");
        return go;
    }

    /// <summary>
    /// Filters the spawner's children by GroupValue; in these tests -1 is the opening group and 0
    /// is the first group created later.
    /// </summary>
    FirefliesMotion[] Group (int group)
    {
        return fireflies.GetComponentsInChildren<FirefliesMotion> ().Where (f => f.GroupValue == group).ToArray ();
    }

    float Rate
    {
        get { return gun.Fireflies.particleSystem.emission.rate.constant; }
    }

    [Fact]
    public void OpeningGroupThenABurstOfTheGun ()
    {
        // Four opening fireflies are expected, each 4 units from the origin. Their gradients
        // follow i % 3: 0, 1, 2, 0.
        FirefliesMotion[] opening = Group (-1);
        Assert.Equal (4, opening.Length);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal (4, opening[i].transform.position.magnitude, 0.001f);
            Assert.Same (gradients[i % 3], opening[i].Colors);
            Assert.True (opening[i].particleSystem.isPlaying);
        }

        World.Run (3);
        // The expected values fit a rate that falls linearly by 12.5 a second. It is 50 at the
        // burst, 25 after 2 s, and 0 once 4.05 s have passed.
        fireflies.CreateFireflies (0, true, true);
        Assert.Equal (50, Rate);
        Assert.Equal (1, GameObject.Find ("Rosace").GetComponent<RosaceMotion> ().intensity);
        World.Run (2);
        Assert.Equal (25, Rate, 0.5f);
        World.Run (2.05f);
        Assert.Equal (0, Rate);
    }

    [Theory]
    [InlineData (0.7f, 2)]
    [InlineData (2, 3)]
    public void LaterGroupsAreSizedByTheTimeSinceTheLast (float gap, int count)
    {
        // A gap of 0.7 s since the opening group is expected to give group 0 two fireflies, and a
        // 2 s gap three.
        World.Run (gap);
        fireflies.CreateFireflies (0, true, false);
        Assert.Equal (count, Group (0).Length);
    }

    [Fact]
    public void TurnedOffGroupsFinishAndGoWhileTheMasterTintsThemAll ()
    {
        // Holding the controller at (1/6, -1/3, 0) is expected to tint the gun's material grey
        // 0.75. The opening firefly uses that same material instance, while its Orb gets its own
        // material with the tint times 2.25 as emission.
        World.Hold (new Vector3 (1 / 6f, -1 / 3f, 0));
        World.Run (0.1f);
        Material shared = gun.GetComponent<Renderer> ().sharedMaterial;
        Assert.Equal (new Color (0.75f, 0.75f, 0.75f), shared.GetColor ("_DynamicTint"));
        Assert.Same (shared, Group (-1)[0].GetComponent<Renderer> ().sharedMaterial);
        Assert.Equal (new Color (0.75f, 0.75f, 0.75f) * 2.25f, Group (-1)[0].Orb.GetComponent<Renderer> ().material.GetColor ("_EmissionColor"));

        World.Run (1.5f);
        // Group 0 is activated 1.6 s in and is expected to run without looping. Group -1 is turned
        // off and still has all 4 fireflies 5 s later, but none 10.5 s later. The gun's own
        // emitter, the master, is expected to survive.
        fireflies.ActivateFirefliesInGroup (0);
        Assert.False (Group (0)[0].particleSystem.main.loop);
        fireflies.DeactivateFirefliesInGroup (-1);
        World.Run (5);
        Assert.Equal (4, Group (-1).Length);
        World.Run (5.5f);
        Assert.Empty (Group (-1));
        Assert.True (gun.Fireflies);
    }

    [Fact]
    public void GunFollowsTheControllerOrCirclesAndBursts ()
    {
        // Runs to exactly 1.5 s after load. With no controller held the gun sits at (0.5, 0, 1);
        // once one is held, it takes the controller position under TrackingSpace.
        World.Run (1.5f - Time.timeSinceLevelLoad);
        Assert.Equal (new Vector3 (0.5f, 0, 1), gun.transform.localPosition);
        World.Hold (new Vector3 (0.1f, 0.2f, 0.3f));
        Engine.Frame (World.Frame);
        Assert.Equal (new Vector3 (0.1f, 0.2f, 0.3f), gun.transform.localPosition);
        Assert.Same (GameObject.Find ("TrackingSpace").transform, gun.transform.parent);

        gun.ConfettiBurst ();
        Assert.Equal (100, gun.Confettis.particleCount);

        // The rosace glows at a hit and fades at 0.75 a second.
        RosaceMotion.Hit (1);
        World.Run (0.4f);
        Material rosace = GameObject.Find ("Rosace").GetComponent<Renderer> ().sharedMaterial;
        Assert.Equal (0.21f, rosace.GetFloat ("_GlowIntensity"), 0.01f);
        // 1.4 s after the hit is past 1 / 0.75 ≈ 1.33 s, so the glow is expected to have reached
        // 0.
        World.Run (1);
        Assert.Equal (0, rosace.GetFloat ("_GlowIntensity"));
    }
}
