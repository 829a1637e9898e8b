// Stand-in for the Unity engine's audio: a clip made from samples, and a source whose time advances
// while it plays and whose spectrum is taken from the clip's samples at that time.
using System;

namespace UnityEngine
{
    public enum FFTWindow
    {
        BlackmanHarris
    }

    public class AudioClip : Object
    {
        internal readonly float[] samples;
        public readonly int frequency;

        // Mono samples at the given rate.
        public AudioClip (string name, float[] samples, int frequency)
        {
            this.name = name;
            this.samples = samples;
            this.frequency = frequency;
        }

        public float length
        {
            get { return samples.Length / (float)frequency; }
        }
    }

    public class AudioSource : Behaviour
    {
        AudioClip _clip;
        float _time;
        [NonSerialized] bool _playing;
        public float volume = 1;
        public float pitch = 1;

        // A new clip starts from its beginning.
        public AudioClip clip
        {
            get { return _clip; }
            set
            {
                _clip = value;
                _time = 0;
            }
        }

        public bool isPlaying
        {
            get { return _playing; }
        }

        public float time
        {
            get { return _time; }
            set { _time = Mathf.Clamp (value, 0, _clip == null ? 0 : _clip.length); }
        }

        public void Play ()
        {
            if (_clip == null)
                return;
            if (_time >= _clip.length)
                _time = 0;
            _playing = true;
        }

        public void Pause ()
        {
            _playing = false;
        }

        // Stops at the clip's end.
        internal override void Advance (float deltaTime)
        {
            if (!_playing)
                return;
            _time = Math.Min (_time + deltaTime, _clip.length);
            _playing = _time < _clip.length;
        }

        // samples.Length bins from 0 up to half the clip's frequency: the windowed magnitude
        // spectrum of the 2 × samples.Length clip samples from the current time on.
        public void GetSpectrumData (float[] samples, int channel, FFTWindow window)
        {
            int n = samples.Length * 2;
            var re = new double[n];
            var im = new double[n];
            double windowSum = 0;
            int start = _clip == null ? 0 : (int)(_time * _clip.frequency);
            for (int i = 0; i < n; i++)
            {
                double x = 2 * Math.PI * i / (n - 1);
                double w = 0.35875 - 0.48829 * Math.Cos (x) + 0.14128 * Math.Cos (2 * x) - 0.01168 * Math.Cos (3 * x);
                windowSum += w;
                if (_playing && start + i < _clip.samples.Length)
                    re[i] = _clip.samples[start + i] * w;
            }
            Fft (re, im);
            for (int k = 0; k < samples.Length; k++)
                samples[k] = (float)(2 * Math.Sqrt (re[k] * re[k] + im[k] * im[k]) / windowSum);
        }

        // In place, radix 2; n is a power of two.
        static void Fft (double[] re, double[] im)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                    j ^= bit;
                j ^= bit;
                if (i < j)
                {
                    (re[i], re[j]) = (re[j], re[i]);
                    (im[i], im[j]) = (im[j], im[i]);
                }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double angle = -2 * Math.PI / len;
                for (int i = 0; i < n; i += len)
                {
                    for (int k = 0; k < len / 2; k++)
                    {
                        double cr = Math.Cos (angle * k), ci = Math.Sin (angle * k);
                        int a = i + k, b = i + k + len / 2;
                        double tr = re[b] * cr - im[b] * ci, ti = re[b] * ci + im[b] * cr;
                        re[b] = re[a] - tr;
                        im[b] = im[a] - ti;
                        re[a] += tr;
                        im[a] += ti;
                    }
                }
            }
        }
    }
}
