/*
 * Tests that a playing clip's spectrum, split into named frequency bands, drives a spotlight's
 * emission, a bloom threshold, a party light's intensity and a particle system's alpha. The first
 * test builds the whole scene, plays a tone inside the bands, and checks full output while the
 * tone plays. It then pauses and checks that each value falls back while the band's peak is kept.
 * Last, it drops the "Snare" band and checks that the party light still responds. The theory
 * checks that only tones whose frequency falls inside a band's range add to its value.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class SpectrumTests
{
    public SpectrumTests ()
    {
        World.Reset ();
    }

    // A band named name over the bins of 100 to 200 "Hz" (FrequencyInterpreter's scale): with an
    // 8 kHz clip, tones of about 800 to 1600 Hz.
    static SpectrumData Band (string name, AudioSource audio)
    {
        SpectrumData band = World.Add<SpectrumData> (name);
        band.Audio = audio;
        // The interpreter goes on the band's own GameObject and is pointed back at the band, so
        // the two form one pair per band.
        FrequencyInterpreter interpreter = band.gameObject.AddComponent<FrequencyInterpreter> ();
        interpreter.LowFrequency = 100;
        interpreter.HighFrequency = 200;
        interpreter.SpectrumData = band;
        return band;
    }

    [Fact]
    public void TheSpectrumOfThePlayingClipDrivesTheLights ()
    {
        AudioSource music = null;
        SpectrumData drum = null;
        BalloonSpotlightControl spotlight = null;
        PostProcessingProfile profile = null;
        PartyLight party = null;
        ParticleSystem clouds = null;
        Engine.Build (() =>
        {
            World.Add<Camera> ("Camera").gameObject.AddComponent<PostProcessingBehaviour> ().profile = profile = new PostProcessingProfile ();
            profile.bloom.settings.bloom.threshold = 1;
            music = World.Add<AudioSource> ("Music");
            // 1172 Hz lies inside the 800 to 1600 Hz range of both bands, so both bands see the
            // tone.
            music.clip = World.Tone (1172, 10);
            drum = Band ("Drum", music);
            Band ("Snare", music);

            spotlight = World.Add<BalloonSpotlightControl> ("Spotlight");
            spotlight.lightMaterial = new Material ("M_Spot");
            spotlight.lightMaterial.SetColor ("_EmissionColor", new Color (1, 0, 0));
            World.Add<PostProcessAnimated> ("Bloom").bloomAnimatedOffset = 0.5f;
            party = World.Add<PartyLight> ("PartyLight");
            party.gameObject.AddComponent<SinusoidalMotion> ();
            party.renderer = World.Renderer (party.gameObject, "M_Party");
            party.spotlight = World.Renderer (World.Child ("Spot").gameObject, "M_LightSpot");
            party._emissionColor = new Color (0, 0, 1);
            clouds = World.Add<ParticleSystem> ("Clouds");
            clouds.gameObject.AddComponent<CloudsSpectrum> ();
        });
        music.Play ();
        World.Run (0.5f);

        // The band is registered in the static dictionary under its GameObject's name.
        Assert.Same (drum, SpectrumData.dictionary["Drum"]);
        Assert.True (drum.Value > 0.1f);
        // While a steady tone plays, the value sits at its own peak, so the ratio of value to peak
        // is about 1.
        Assert.Equal (drum.Value, drum.MaxValue, 0.05f);
        Assert.Equal (1, drum.ratio, 0.05f);
        Assert.Equal (1, spotlight.lightMaterial.GetColor ("_EmissionColor").r, 0.05f);
        Assert.Equal (1.5f, Camera.main.GetComponent<PostProcessingBehaviour> ().profile.bloom.settings.bloom.threshold, 0.05f);
        // The 1.5 shows only on the camera's current profile, while the profile built at setup
        // keeps its threshold of 1.
        Assert.Equal (1, profile.bloom.settings.bloom.threshold);
        Assert.Equal (1, party.renderer.sharedMaterial.GetFloat ("_Intensity"), 0.05f);
        // The array is sized to the live particle count before the particles are read into it.
        var particles = new ParticleSystem.Particle[clouds.particleCount];
        clouds.GetParticles (particles);
        Assert.InRange (particles[0].startColor.a, 0.5f, 0.99f);

        // Silence: the peak stays, the ratio falls and the lights fade back.
        music.Pause ();
        // One frame after the pause, the particles' alpha is still in range, so they do not drop
        // out at once.
        Engine.Frame (World.Frame);
        clouds.GetParticles (particles);
        Assert.InRange (particles[0].startColor.a, 0.5f, 0.99f);
        // After 1.1 s of silence the value and ratio reach 0, while MaxValue keeps the peak from
        // the tone.
        World.Run (1.1f);
        Assert.Equal (0, drum.Value);
        Assert.True (drum.MaxValue > 0.1f);
        Assert.Equal (0, drum.ratio);
        Assert.Equal (0.5f, spotlight.lightMaterial.GetColor ("_EmissionColor").r, 0.05f);
        Assert.Equal (1, Camera.main.GetComponent<PostProcessingBehaviour> ().profile.bloom.settings.bloom.threshold, 0.01f);

        // The party light needs only the drum.
        SpectrumData.dictionary.Remove ("Snare");
        music.Play ();
        World.Run (0.2f);
        Assert.Equal (1, party.renderer.sharedMaterial.GetFloat ("_Intensity"), 0.05f);
    }

    [Theory]
    [InlineData (1172, true)]
    [InlineData (300, false)]
    [InlineData (2500, false)]
    public void OnlyTheBinsOfTheBandAreSummed (float hertz, bool inBand)
    {
        AudioSource music = World.Add<AudioSource> ("Music");
        // The in-band tone is 1172 Hz. 300 Hz lies below the band's 800 to 1600 Hz and 2500 Hz
        // lies above it.
        music.clip = World.Tone (hertz, 10);
        SpectrumData band = null;
        Engine.Build (() => band = Band ("Band", music));
        music.Play ();
        World.Run (0.2f);
        Assert.Equal (inBand, band.Value > 0.1f);
        // An in-band value must fall between 0.1 and 10, and an out-of-band value must stay under
        // 0.01.
        Assert.InRange (band.Value, inBand ? 0.1f : 0, inBand ? 10 : 0.01f);
    }
}
