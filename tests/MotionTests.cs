/*
 * These tests check MotionManager and the components that read it. A pose set with World.Hold
 * becomes a position that is scaled by three and clamped to the range from -1 to 1. That position
 * is mapped into a normalizedValue from 0 to 1, which drives colour, light, animation, cave hue,
 * sound and cactus-balloon movement. Each test creates the manager through the Manager helper,
 * then builds the consumers it checks and steps frames.
 */
using UnityEngine;
using Xunit;

public class MotionTests
{
    public MotionTests ()
    {
        World.Reset ();
    }

    static MotionManager Manager ()
    {
        MotionManager manager = World.Add<MotionManager> ("MotionManager");
        // Running one frame here means every test starts with a manager that has already updated
        // once.
        Engine.Frame (World.Frame);
        return manager;
    }

    [Fact]
    public void ControllerPoseDrivesTheMotionValues ()
    {
        MotionManager manager = Manager ();
        AlbedoController albedo = null;
        LightIntensityController light = null;
        AnimationMotionController scrub = null;
        Engine.Build (() =>
        {
            albedo = World.Add<AlbedoController> ("Albedo");
            World.Renderer (albedo.gameObject);
            albedo.MinValue = Color.black;
            albedo.MaxValue = Color.white;
            light = World.Add<LightIntensityController> ("Light");
            light.gameObject.AddComponent<Light> ();
            light.axisInfluencer = BaseMotion.Axis.Y;
            scrub = World.Add<AnimationMotionController> ("Scrub");
            World.Animator (scrub.gameObject, "Grow");
            scrub.axisInfluencer = BaseMotion.Axis.Z;
        });

        // ×3 then clamped: x 0.1 gives 0.3, y -0.5 gives -1, z 1 gives 1.
        World.Hold (new Vector3 (0.1f, -0.5f, 1));
        Engine.Frame (World.Frame);
        Assert.Equal (new Vector3 (0.3f, -1, 1), manager.position);
        // normalizedValue is (p + 1) / 2 per axis: 0.3 gives 0.65, -1 gives 0 and 1 gives 1.
        Assert.Equal (new Vector3 (0.65f, 0, 1), manager.normalizedValue);
        // The albedo reads x, so 0.65 of the way from black to white is grey 0.65.
        Assert.Equal (new Color (0.65f, 0.65f, 0.65f), albedo.GetComponent<Renderer> ().material.color);
        // The light reads y, and a y of 0 gives intensity 0.
        Assert.Equal (0, light.GetComponent<Light> ().intensity);
        Assert.Equal ("Grow", scrub.GetComponent<Animator> ().playedState);
        // The scrub reads z, and a z of 1 plays Grow at its end.
        Assert.Equal (1, scrub.GetComponent<Animator> ().playedTime);
    }

    [Fact]
    public void SpeedHoldsItsPeakAndTheDebugPathStandsInWithoutAController ()
    {
        MotionManager manager = Manager ();
        Assert.True (manager.IsActive);
        // With no controller pose held, the manager still reports itself active with a position of
        // length 1.
        Assert.Equal (1, manager.position.magnitude, 0.001f);

        World.Hold (Vector3.zero);
        World.Run (1);
        OVRInput.localVelocity = new Vector3 (0.1f, 0, 0);
        Engine.Frame (World.Frame);
        Assert.Equal (6, manager.speed, 0.01f);
        OVRInput.localVelocity = new Vector3 (0.05f, 0, 0);
        Engine.Frame (World.Frame);
        // Half the velocity gives 4.5 rather than half of 6, so speed falls off its peak instead
        // of following each frame's reading.
        Assert.Equal (4.5f, manager.speed, 0.01f);
    }

    [Theory]
    [InlineData (0.7f, 72)]
    [InlineData (0.2f, 252)]
    public void CaveHueTurnsHalfWayAndWraps (float x, float hue)
    {
        Manager ();
        CaveMotion cave = null;
        Engine.Build (() =>
        {
            cave = World.Add<CaveMotion> ("Cave");
            cave.Stalagmites = World.Renderer (cave.gameObject);
        });
        // (2x − 1) / 3 is the pose that, after the ×3 and the (p + 1) / 2 mapping, makes
        // normalizedValue.x equal to x.
        World.Hold (new Vector3 ((2 * x - 1) / 3, 0, 0));
        Engine.Frame (World.Frame);
        Material material = cave.Stalagmites.material;
        Assert.Equal (hue, material.GetFloat ("_Hue"), 0.01f);
        // At these poses the intensity multiplier stays at 1, so only the hue moves.
        Assert.Equal (1, material.GetFloat ("_IntensityMultiplier"), 0.001f);
    }

    [Fact]
    public void SoundFollowsTheSpeed ()
    {
        // The pose is held before Manager runs, so the manager's first frame already sees a
        // controller at rest.
        World.Hold (Vector3.zero);
        Manager ();
        SoundMotion sound = null;
        Engine.Build (() =>
        {
            sound = World.Add<SoundMotion> ("Sound");
            sound.audioSource = sound.gameObject.AddComponent<AudioSource> ();
            sound.volume = 0.5f;
            sound.pitchSpeedCurve = new AnimationCurve (new Keyframe (0, 0), new Keyframe (1, 1));
        });
        OVRInput.localVelocity = new Vector3 (50 * World.Frame, 0, 0);
        Engine.Frame (World.Frame);
        Assert.Equal (1, sound.audioSource.volume, 0.01f);
        // With volume set to 0.5 and a curve that tops out at 1, the source still ends at volume 1
        // and pitch 1.25.
        Assert.Equal (1.25f, sound.audioSource.pitch, 0.01f);
    }

    [Fact]
    public void CactusBalloonGrowsAndRisesAtTheTopAndReturnsAtTheBottom ()
    {
        Manager ();
        CactusBalloonMotion cactus = World.Add<CactusBalloonMotion> ("Cactus");
        cactus.transform.localPosition = new Vector3 (5, 1, 0);

        World.Hold (new Vector3 (1, 0, 0));
        World.Run (6);
        Assert.Equal (2, cactus.transform.localScale.x, 0.01f);
        // Held fully right for six seconds, the balloon doubles its scale and climbs from y 1 to y
        // 3.
        Assert.Equal (3, cactus.transform.localPosition.y, 0.01f);

        World.Hold (new Vector3 (-1, 0, 0));
        World.Run (6);
        Assert.Equal (1, cactus.transform.localScale.x, 0.01f);
        // Held fully left, it is back at scale 1 and at exactly its starting position.
        Assert.Equal (new Vector3 (5, 1, 0), cactus.transform.localPosition);
    }
}
