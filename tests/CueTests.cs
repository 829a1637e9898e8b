/*
 * Builds small scenes on top of the Main scene and checks that each cue method on the beach,
 * congas, forest guitars and cave produces the expected animator triggers, particle plays and
 * material values. xUnit makes a new instance for each test, so the constructor resets the world
 * and loads Main before every test. Each test builds its objects inside one Engine.Build call and
 * runs one World.Frame before calling any cue. The Pulse and Conga helpers attach the components
 * the cues act on. They also attach animators whose triggered list and enabled flag the assertions
 * read.
 */
using UnityEngine;
using Xunit;

public class CueTests
{
    public CueTests ()
    {
        World.Reset ();
        World.Load ("Main");
    }

    /// <summary>
    /// Adds the trigger under the given parent and gives it its own animator, so a test can read
    /// exactly which names that one pulse was sent.
    /// </summary>
    static PulseAnimationTrigger Pulse (string name, Transform parent)
    {
        PulseAnimationTrigger pulse = World.Add<PulseAnimationTrigger> (name, parent);
        pulse.animator = World.Animator (pulse.gameObject);
        return pulse;
    }

    [Fact]
    public void BeachCuesPulseTheStarfishAndTheTrumpets ()
    {
        Beach beach = null;
        PulseAnimationTrigger star = null, shell = null, trumpet = null;
        Transform hand = null;
        Engine.Build (() =>
        {
            beach = World.Add<Beach> ("Beach");
            World.Animator (beach.gameObject);
            // The two pulses under the plain Starfish child are the ones the Leslie cues are
            // expected to reach. The trumpet pulse hangs straight off the beach and answers only
            // the Trumpet cue.
            Transform starfish = World.Child ("Starfish", beach.transform);
            star = Pulse ("Starfish (1)", starfish);
            shell = Pulse ("Shell", starfish);
            trumpet = Pulse ("Trumpet", beach.transform);
            Trumpet horn = trumpet.gameObject.AddComponent<Trumpet> ();
            horn.Skeleton = World.Child ("Skeleton", trumpet.transform);
            World.Child ("Hips", horn.Skeleton);
            // The horn's skeleton is Hips plus Arm/Hand. The test later searches only under Hand
            // for the confetti, so Hand is the bone Hey is expected to use.
            hand = World.Child ("Hand", World.Child ("Arm", horn.Skeleton));
            horn.ConfettiPrefab = Engine.Prefab ("Confetti");
            // With playOnAwake off, the confetti stays stopped after the first frame, so the
            // isPlaying check after Hey shows that Hey started it.
            horn.ConfettiPrefab.AddComponent<ParticleSystem> ().playOnAwake = false;
        });
        Engine.Frame (World.Frame);
        // After the first frame the starfish animator is expected to be off until StartLeslie
        // switches it on.
        Assert.False (star.animator.enabled);

        beach.StartLeslie ();
        Assert.True (star.animator.enabled);
        Assert.Equal (new[] { "Pulse" }, star.animator.triggered);
        beach.EndLeslie ();
        // Star and shell sit under the same parent but are expected to end differently. The star
        // gets Idle on EndLeslie, while the shell keeps only Pulse and is disabled again.
        Assert.Equal (new[] { "Pulse", "Idle" }, star.animator.triggered);
        Assert.Equal (new[] { "Pulse" }, shell.animator.triggered);
        Assert.False (shell.animator.enabled);

        ParticleSystem confetti = hand.GetComponentInChildren<ParticleSystem> ();
        Assert.False (confetti.isPlaying);
        beach.Hey ();
        Assert.True (confetti.isPlaying);
        // Hey is expected to play the confetti without pulsing the trumpet; only the Trumpet cue
        // sends it Pulse.
        Assert.Empty (trumpet.animator.triggered);
        beach.Trumpet ();
        Assert.Equal (new[] { "Pulse" }, trumpet.animator.triggered);
    }

    /// <summary>
    /// Every conga light gets the same three colours, red, green and blue, a pulse, and a Volume
    /// and a Spot child renderer. The Spot renderer is made with the extra "M_LightSpot" argument.
    /// </summary>
    static CongaLight Conga (string name, CongaLight.PulseIntensity intensity, Transform parent)
    {
        CongaLight light = World.Add<CongaLight> (name, parent);
        light.intensity = intensity;
        light.Colors = new[] { new Color (1, 0, 0), new Color (0, 1, 0), new Color (0, 0, 1) };
        light.pulse = Pulse ("Pulse", light.transform);
        light.VolumicLight = World.Renderer (World.Child ("Volume", light.transform).gameObject);
        light.spotlight = World.Renderer (World.Child ("Spot", light.transform).gameObject, "M_LightSpot");
        return light;
    }

    [Fact]
    public void CongasGuitarsPlantsAndTheCaveAnswerTheirCues ()
    {
        Congas congas = null;
        CongaLight low = null, high = null;
        ForestGuitars forest = null;
        PulseAnimationTrigger guitar = null, plant = null, leaf = null;
        Cave cave = null;
        Engine.Build (() =>
        {
            congas = World.Add<Congas> ("Congas");
            World.Animator (congas.gameObject);
            low = Conga ("Low", CongaLight.PulseIntensity.Low, congas.transform);
            high = Conga ("High", CongaLight.PulseIntensity.High, congas.transform);
            forest = World.Add<ForestGuitars> ("Forest");
            World.Animator (forest.gameObject);
            guitar = Pulse ("Guitar", forest.transform);
            guitar.gameObject.AddComponent<ForestGuitar> ().Note = ForestGuitar.GuitarNote.low;
            plant = Pulse ("Plant", forest.transform);
            PlantOverride flowers = plant.gameObject.AddComponent<PlantOverride> ();
            flowers.Note = ForestGuitar.GuitarNote.medium;
            flowers.Flowers = World.Renderer (plant.gameObject);
            // The flowers are tinted magenta, so the check on the leaf's colour further down shows
            // that the leaf is given the flowers' colour.
            flowers.Flowers.sharedMaterial.color = new Color (1, 0, 1);
            leaf = Pulse ("Leaf", plant.transform);
            World.Renderer (leaf.gameObject);
            cave = World.Add<Cave> ("Cave");
            cave.CaveAnimator = World.Animator (cave.gameObject);
            cave.CaveRenderer = World.Renderer (cave.gameObject);
        });
        Engine.Frame (World.Frame);

        // A High cue is expected to pulse only the High light; the Low light's trigger list stays
        // empty.
        congas.Pulse (CongaLight.PulseIntensity.High);
        Assert.Equal (new[] { "Pulse" }, high.pulse.animator.triggered);
        Assert.Empty (low.pulse.animator.triggered);
        // Worked values after one frame at strength 0.5: only the High volume is active and its
        // _Intensity is 0.5. The spot's emission (0, 0, 0.5, 0.5) is the third colour (0, 0, 1, 1)
        // scaled by 0.5 in every channel, alpha included.
        high.lightStrength = 0.5f;
        Engine.Frame (World.Frame);
        Assert.True (high.VolumicLight.gameObject.activeSelf);
        Assert.False (low.VolumicLight.gameObject.activeSelf);
        Assert.Equal (0.5f, high.VolumicLight.material.GetFloat ("_Intensity"));
        Assert.Equal (new Color (0, 0, 0.5f, 0.5f), high.spotlight.material.GetColor ("_EmissionColor"));

        forest.PlayNote (ForestGuitar.GuitarNote.low);
        Assert.Equal (new[] { "Pulse" }, guitar.animator.triggered);
        Assert.Empty (plant.animator.triggered);
        // The medium note is expected to pulse the Leaf child rather than the Plant itself, whose
        // trigger list stays empty.
        forest.PlayNote (ForestGuitar.GuitarNote.medium);
        Assert.Equal (new[] { "Pulse" }, leaf.animator.triggered);
        Assert.Equal (new Color (1, 0, 1), leaf.GetComponent<Renderer> ().material.color);
        // The halo note is expected to raise the Main scene's Rosace to intensity 1 and to leave
        // the guitar at the single Pulse it already had.
        forest.PlayNote (ForestGuitar.GuitarNote.halo);
        Assert.Equal (1, GameObject.Find ("Rosace").GetComponent<RosaceMotion> ().intensity);
        Assert.Single (guitar.animator.triggered);

        // PlayerPosition is set before the cues. After a frame, 0.3 is expected to reach the cave
        // material's _Position, and StartLeslie then EndLeslie are expected to send Pulse and
        // EndPulse in that order.
        cave.PlayerPosition = 0.3f;
        cave.StartLeslie ();
        cave.EndLeslie ();
        Engine.Frame (World.Frame);
        Assert.Equal (0.3f, cave.CaveRenderer.material.GetFloat ("_Position"));
        Assert.Equal (new[] { "Pulse", "EndPulse" }, cave.CaveAnimator.triggered);
    }
}
