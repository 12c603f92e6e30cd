// Stands in for Unity's ParticleSystem (no particles are made: only playing/stopped and the main module's settings).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Playing lasts from Play until Stop; a system that does not loop stops by itself once its
    /// duration plus the longest start lifetime has passed (Time.time). An inactive object's system is
    /// not playing. Play on awake acts when the system is first used (Play, Stop, isPlaying, main) on an
    /// active object, as engine components get no activation callback.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        private float _duration = 5f;
        private bool _loop = true;
        private bool _playOnAwake = true;
        private MinMaxCurve _startLifetime = new MinMaxCurve(5f);
        private MinMaxGradient _startColor = new MinMaxGradient(Color.white);

        [NonSerialized] private bool _woken;
        [NonSerialized] private bool _started;
        [NonSerialized] private float _startTime;

        private ParticleSystem() { }

        public MainModule main { get { Wake(); return new MainModule(this); } }

        private void Wake()
        {
            if (_woken || !gameObject.activeInHierarchy) return;
            _woken = true;
            if (_playOnAwake)
            {
                _started = true;
                _startTime = Time.time;
            }
        }

        /// <summary>Starts this system (and, by default, those below it); one already playing goes on.</summary>
        public void Play(bool withChildren = true)
        {
            foreach (var ps in Targets(withChildren))
            {
                if (ps.isPlaying) continue;
                ps._woken = true;
                ps._started = true;
                ps._startTime = Time.time;
            }
        }

        /// <summary>Stops this system (and, by default, those below it).</summary>
        public void Stop(bool withChildren = true)
        {
            foreach (var ps in Targets(withChildren))
            {
                ps.Wake();
                ps._woken = true;
                ps._started = false;
            }
        }

        public bool isPlaying
        {
            get
            {
                Wake();
                if (!_started) return false;
                if (!gameObject.activeInHierarchy) return false;
                if (_loop) return true;
                if (Time.time - _startTime < _duration + _startLifetime.constantMax) return true;
                _started = false;
                return false;
            }
        }

        private ParticleSystem[] Targets(bool withChildren)
        {
            if (!withChildren) return new[] { this };
            var all = GetComponentsInChildren<ParticleSystem>();
            if (Array.IndexOf(all, this) < 0)
            {
                var withSelf = new ParticleSystem[all.Length + 1];
                withSelf[0] = this;
                all.CopyTo(withSelf, 1);
                return withSelf;
            }
            return all;
        }

        /// <summary>A view on its system: reading and writing go straight to the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) { _system = system; }

            public float duration { get => _system._duration; set => _system._duration = value; }
            public MinMaxCurve startLifetime { get => _system._startLifetime; set => _system._startLifetime = value; }
            public MinMaxGradient startColor { get => _system._startColor; set => _system._startColor = value; }
        }

        /// <summary>A value as a constant (curves are not kept).</summary>
        [Serializable]
        public struct MinMaxCurve
        {
            private float _max;

            public MinMaxCurve(float constant)
            {
                _max = constant;
            }

            public float constantMax { get => _max; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>A colour as one colour or a random pick between two colours (gradients are not kept).</summary>
        [Serializable]
        public struct MinMaxGradient
        {
            private Color _min;
            private Color _max;

            public MinMaxGradient(Color color)
            {
                _min = default;
                _max = color;
            }

            public MinMaxGradient(Color min, Color max)
            {
                _min = min;
                _max = max;
            }

            public Color colorMin { get => _min; set => _min = value; }
            public Color colorMax { get => _max; set => _max = value; }
        }
    }
}
