/*
 * These tests check scenery components. SunAndMoon drives the skybox, sunlight, fog and fog ring
 * from timeOfDay, while SetSunLight turns the stars with the sun and PalmTreeLeavesWind reads a
 * wind transform. RayCasterColorChange and RayCasterAudioSource respond to gaze only while the
 * game is playing. The Main scene is also checked in its Rift and French-language variants, with
 * clouds, post-processing and a localised image. Each test resets World, builds its objects in
 * Engine.Build, and checks results after one or more frames.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using TrueClouds;
using VRStandardAssets.Utils;
using Alteren;
using Xunit;

public class SceneryTests
{
    public SceneryTests ()
    {
        World.Reset ();
    }

    [Fact]
    public void TimeOfDaySetsSkyLightsFogAndWind ()
    {
        SunAndMoon sun = null;
        Transform stars = null, wind = null;
        Engine.Build (() =>
        {
            World.Add<Camera> ("Camera");
            sun = World.Add<SunAndMoon> ("Sun");
            sun.Sky = new GameObject ("Sky");
            sun.SkyMaterial = new Material ("M_Sky");
            sun.sunlight = World.Add<Light> ("Sunlight");
            sun.moonlight = World.Add<Light> ("Moonlight");
            sun.fogRing = World.Renderer (World.Child ("FogRing").gameObject).gameObject;
            sun.timeOfDay = 0.25f;
            // This curve returns its input, so timeOfDay 0.25 gives a sunlight intensity of 0.25.
            sun.SunlightIntensity = new AnimationCurve (new Keyframe (0, 0), new Keyframe (1, 1));
            // The fog starts at 20 and is 30 thick, which gives the fog end distance of 50
            // asserted below.
            sun.fogStartDistance = new AnimationCurve (new Keyframe (0, 20));
            sun.fogThickness = new AnimationCurve (new Keyframe (0, 30));
            // FogColor runs from red to blue, while HorizonColor is green at both ends, so it is
            // green at any time of day.
            sun.FogColor = World.Gradient (new Color (1, 0, 0), new Color (0, 0, 1));
            sun.HorizonColor = World.Gradient (new Color (0, 1, 0), new Color (0, 1, 0));
            stars = World.Child ("Stars");
            sun.sunlight.gameObject.AddComponent<SetSunLight> ().stars = stars;
            sun.sunlight.transform.localEulerAngles = new Vector3 (30, 0, 0);
            wind = World.Child ("Wind");
            // A yaw of 90° points this transform's forward along +x, which is the x of 1 expected
            // in the palm's _WindDirection.
            wind.localEulerAngles = new Vector3 (0, 90, 0);
            PalmTreeLeavesWind palm = World.Add<PalmTreeLeavesWind> ("Palm");
            palm.windController = wind.gameObject;
            palm.meshRenderer = World.Renderer (palm.gameObject);
        });
        Engine.Frame (World.Frame);

        Assert.Same (sun.SkyMaterial, RenderSettings.skybox);
        Assert.True (RenderSettings.fog);
        Assert.Equal (FogMode.Linear, RenderSettings.fogMode);
        Assert.Equal (new Vector3 (90, -75, 0), sun.Sky.transform.localEulerAngles);
        Assert.Equal (0.25f, sun.sunlight.intensity);
        Assert.Equal (50, RenderSettings.fogEndDistance);
        Vector4 toSun = sun.SkyMaterial.GetVector ("_SunVector");
        // At timeOfDay 0.25 the sun vector is (1, 0) in x and y, so the sun sits on the horizon.
        Assert.Equal (1, toSun.x, 0.001f);
        Assert.Equal (0, toSun.y, 0.001f);
        // Without the procedural skybox, the fog ring takes the horizon colour.
        Assert.Equal (new Color (0, 1, 0), sun.fogRing.GetComponent<Renderer> ().material.color);
        // After the frame, the stars face the same way as the sunlight.
        Assert.Equal (sun.sunlight.transform.forward, stars.forward);
        Assert.Equal (1, GameObject.Find ("Palm").GetComponent<Renderer> ().material.GetVector ("_WindDirection").x, 0.001f);

        sun.UseProceduralSkybox = true;
        sun.timeOfDay = 0.5f;
        Engine.Frame (World.Frame);
        // With the procedural skybox, the ring takes FogColor at timeOfDay 0.5, halfway from red
        // to blue.
        Assert.Equal (new Color (0.5f, 0, 0.5f), sun.fogRing.GetComponent<Renderer> ().material.color);
        Assert.Equal (Color.white, sun.SkyMaterial.GetColor ("_SkyTint"));
    }

    [Fact]
    public void GazeRecoloursAndSoundsOnlyWhilePlaying ()
    {
        World.Load ("Main");
        RayCasterColorChange gazed = null, still = null;
        Engine.Build (() =>
        {
            gazed = Gazed ("Shell");
            gazed.fadeDuration = 0.5f;
            gazed.OverTranslation = new Vector3 (0, 1, 0);
            gazed.RandomColors = World.Gradient (new Color (1, 0, 0), new Color (1, 0, 0));
            gazed.audioPlayer = gazed.gameObject.AddComponent<RayCasterAudioSource> ();
            gazed.audioPlayer.audioSource = gazed.gameObject.AddComponent<AudioSource> ();
            gazed.audioPlayer.audioClips = new[] { World.Tone (440, 1) };
            still = Gazed ("Rock");
            // A static object is expected to disable its colour changer, its VRInteractiveItem and
            // its collider.
            still.gameObject.isStatic = true;
        });
        Engine.Frame (World.Frame);
        Assert.False (still.enabled);
        Assert.False (still.GetComponent<VRInteractiveItem> ().enabled);
        Assert.False (still.GetComponent<Collider> ().enabled);

        Material material = gazed.targetRenderer.material;
        gazed.GetComponent<VRInteractiveItem> ().Over ();
        World.Run (1);
        // Before Play, a full second of gaze leaves the colour white.
        Assert.Equal (Color.white, material.color);

        // Out ends the earlier gaze, so the Over after Play starts a fresh one.
        gazed.GetComponent<VRInteractiveItem> ().Out ();
        World.Play ();
        gazed.GetComponent<VRInteractiveItem> ().Over ();
        Assert.True (gazed.audioPlayer.audioSource.isPlaying);
        World.Run (0.5f);
        Assert.Equal (new Color (1, 0, 0), material.color);
        // After the 0.5 s fade, the object is red and offset by OverTranslation.
        Assert.Equal (new Vector3 (0, 1, 0), gazed.transform.localPosition);
        gazed.GetComponent<VRInteractiveItem> ().Out ();
        World.Run (0.4f);
        Assert.Equal (Color.white, material.color);
        // After Out, 0.4 s is enough to bring back both the white colour and the zero offset.
        Assert.Equal (Vector3.zero, gazed.transform.localPosition);
    }

    static RayCasterColorChange Gazed (string name)
    {
        RayCasterColorChange gazed = World.Add<RayCasterColorChange> (name);
        gazed.gameObject.AddComponent<VRInteractiveItem> ();
        gazed.gameObject.AddComponent<Collider> ();
        // The shared material starts white, so the change to red and back can be seen.
        World.Renderer (gazed.gameObject).sharedMaterial.color = Color.white;
        return gazed;
    }

    [Fact]
    public void GazeSoundsPingPongThroughTheClips ()
    {
        RayCasterAudioSource player = World.Add<RayCasterAudioSource> ("Player");
        player.audioSource = player.gameObject.AddComponent<AudioSource> ();
        player.audioClips = new[] { World.Tone (440, 1), World.Tone (550, 1), World.Tone (660, 1) };
        var order = new int[7];
        for (int i = 0; i < 7; i++)
        {
            player.PlaySound ();
            order[i] = System.Array.IndexOf (player.audioClips, player.audioSource.clip);
        }
        // The picks bounce between the ends of the clip array without playing an end clip twice in
        // a row.
        Assert.Equal (new[] { 0, 1, 2, 1, 0, 1, 2 }, order);
    }

    [Theory]
    [InlineData (false)]
    [InlineData (true)]
    public void RiftAndLanguageVariants (bool rift)
    {
        string saved = System.Environment.GetEnvironmentVariable ("LANG");
        // LANG stays French until the start menu settles and is restored before the asserts, so
        // startup sees French.
        System.Environment.SetEnvironmentVariable ("LANG", "fr_FR.UTF-8");
        OVRPlugin.isOculusRift = rift;
        World.Load ("Main");
        CloudCamera clouds = MainManager.Instance.gameObject.AddComponent<CloudCamera> ();
        MainManager.Instance.cloudCamera = clouds;
        Image image = null;
        CloudColors cloudColors = null;
        var fr = new Sprite ();
        Engine.Build (() =>
        {
            Camera.main.gameObject.AddComponent<PostProcessingBehaviour> ().profile = new PostProcessingProfile ();
            World.Add<PostProcessAnimated> ("PostProcess");
            image = World.Add<Image> ("Image");
            image.sprite = new Sprite ();
            image.gameObject.AddComponent<LocalizedImage> ().FR_image = fr;
            World.Add<RiftImage> ("RiftImage").isRift = true;
            cloudColors = World.Add<CloudColors> ("Clouds");
            World.Animator (cloudColors.gameObject);
            World.Add<ParticleSystem> ("Cloud", cloudColors.transform);
        });
        World.Until (() => World.Settled (FSMStates.StartMenu));
        System.Environment.SetEnvironmentVariable ("LANG", saved);

        Assert.Same (fr, image.sprite);
        // The RiftImage object remains only in the Rift variant.
        Assert.Equal (rift, GameObject.Find ("RiftImage") != null);
        Assert.Equal (rift, clouds.enabled);
        Assert.Equal (rift, Camera.main.GetComponent<PostProcessingBehaviour> ().profile.antialiasing.enabled);
        // The Rift variant is expected to have clouds and antialiasing on and no Island/terrain.
        Assert.Equal (rift, GameObject.Find ("Island/terrain") == null);
        if (rift)
            Assert.Equal (new Vector3 (0, 2.3f, 0), GameObject.Find ("NightFog").transform.position);

        // Passing true includes inactive children, which is needed because the cloud starts
        // inactive.
        ParticleSystem cloud = cloudColors.GetComponentsInChildren<ParticleSystem> (true)[0];
        Assert.False (cloud.gameObject.activeSelf);
        cloudColors.color = new Color (0, 0, 1);
        cloudColors.particlesActive = true;
        Engine.Frame (World.Frame);
        Assert.True (cloud.gameObject.activeSelf);
        // Setting particlesActive activates the cloud, and the set colour becomes its start
        // colour.
        Assert.Equal (new Color (0, 0, 1), cloud.main.startColor.color);
    }
}
