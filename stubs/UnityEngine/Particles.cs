// Stand-in for the Unity engine's ParticleSystem: no rendering, but particles are emitted, live for
// their lifetime and die; a non-looping system stops after its duration.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        public float startLifetime = 5;
        bool _loop = true;
        /// <summary>
        /// Stored only: Unity's prewarm runs a full cycle when the system starts playing, which
        /// neither Play nor Advance does here.
        /// </summary>
        bool _prewarm;
        float _duration = 5;
        int _maxParticles = 1000;
        float _rate = 10;
        Color _startColor = Color.white;

        [NonSerialized] List<Particle> _particles = new List<Particle> ();
        [NonSerialized] bool _playing;
        [NonSerialized] bool _emitting;
        [NonSerialized] float _cycleTime;
        [NonSerialized] float _toEmit;

        public struct Particle
        {
            public Color startColor;
            internal float remainingLifetime;
        }

        /// <summary>
        /// Holds only a constant, unlike Unity's, which also has curve and random modes.
        /// </summary>
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve (float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve (float constant) { return new MinMaxCurve (constant); }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient (Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient (Color color) { return new MinMaxGradient (color); }
        }

        // The modules write through to their system, as Unity's do.
        public struct MainModule
        {
            readonly ParticleSystem s;

            internal MainModule (ParticleSystem system) { s = system; }

            public bool loop { get { return s._loop; } set { s._loop = value; } }
            public bool prewarm { get { return s._prewarm; } set { s._prewarm = value; } }
            public float duration { get { return s._duration; } set { s._duration = value; } }
            public int maxParticles { get { return s._maxParticles; } set { s._maxParticles = value; } }
            public MinMaxGradient startColor { get { return s._startColor; } set { s._startColor = value.color; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem s;

            internal EmissionModule (ParticleSystem system) { s = system; }

            public MinMaxCurve rate { get { return s._rate; } set { s._rate = value.constant; } }
        }

        public MainModule main { get { return new MainModule (this); } }
        public EmissionModule emission { get { return new EmissionModule (this); } }
        public bool isPlaying { get { return _playing; } }
        public int particleCount { get { return _particles.Count; } }

        public void Play ()
        {
            _playing = _emitting = true;
            _cycleTime = 0;
        }

        public void Emit (int count)
        {
            for (int i = 0; i < count && _particles.Count < _maxParticles; i++)
                _particles.Add (new Particle { startColor = _startColor, remainingLifetime = startLifetime });
        }

        public int GetParticles (Particle[] particles)
        {
            int n = Math.Min (particles.Length, _particles.Count);
            _particles.CopyTo (0, particles, 0, n);
            return n;
        }

        /// <summary>
        /// Overwrites only particles that already exist and never changes particleCount, whereas
        /// Unity's SetParticles replaces the set so that the count becomes size.
        /// </summary>
        public void SetParticles (Particle[] particles, int size)
        {
            for (int i = 0; i < size && i < _particles.Count; i++)
                _particles[i] = particles[i];
        }

        internal override void OnEngineEnable ()
        {
            if (playOnAwake)
                Play ();
        }

        internal override void Advance (float deltaTime)
        {
            for (int i = 0; i < _particles.Count; i++)
            {
                Particle p = _particles[i];
                p.remainingLifetime -= deltaTime;
                _particles[i] = p;
            }
            _particles.RemoveAll (p => p.remainingLifetime <= 0);

            if (_emitting)
            {
                _cycleTime += deltaTime;
                if (_cycleTime >= _duration && _loop)
                    _cycleTime -= _duration;
                if (_cycleTime >= _duration)
                    _emitting = false;
                else
                {
                    _toEmit += _rate * deltaTime;
                    Emit ((int)_toEmit);
                    _toEmit -= (int)_toEmit;
                }
            }
            if (!_emitting && _particles.Count == 0)
                _playing = false;
        }
    }
}
