// Stands in for Unity's audio: AudioClip and AudioSource (no sound is made; only the timing of playback is kept).
using System;

namespace UnityEngine
{
    /// <summary>A clip of silence; only its size and rate matter.</summary>
    public sealed class AudioClip : Object
    {
        private int _samples;
        private int _channels;
        private int _frequency;

        private AudioClip() { }

        /// <summary>A clip of lengthSamples samples per channel at frequency Hz.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples < 0) throw new ArgumentException("lengthSamples must not be negative");
            if (channels < 1) throw new ArgumentException("channels must be at least 1");
            if (frequency < 1) throw new ArgumentException("frequency must be at least 1");
            var clip = new AudioClip { _samples = lengthSamples, _channels = channels, _frequency = frequency };
            clip.name = name;
            return clip;
        }

        public int samples => _samples;
        public int channels => _channels;
        public int frequency => _frequency;

        /// <summary>Seconds: samples / frequency.</summary>
        public float length => (float)_samples / _frequency;
    }

    /// <summary>
    /// Keeps only the timing of playback: after Play, isPlaying holds for the clip's length in Time.time
    /// (for ever when looping) until Stop, and never while the source is disabled, its object inactive or
    /// it has no clip. The engine gives engine components no activation callback, so playOnAwake acts
    /// when the source is first used (any member) while enabled on an active object: if it is set and a
    /// clip is there, the clip starts then.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private AudioClip _clip;
        private float _volume = 1f;
        private float _pitch = 1f;
        private bool _loop;
        private bool _mute;
        private int _priority = 128;
        private bool _playOnAwake = true;
        private float _spatialBlend;

        [NonSerialized] private bool _woken;
        [NonSerialized] private bool _started;
        [NonSerialized] private float _startTime;

        public AudioSource() { }

        private void Wake()
        {
            if (_woken || !isActiveAndEnabled) return;
            _woken = true;
            if (_playOnAwake && _clip)
            {
                _started = true;
                _startTime = Time.time;
            }
        }

        /// <summary>Assigning a different clip stops the one playing.</summary>
        public AudioClip clip
        {
            get { Wake(); return _clip; }
            set
            {
                Wake();
                if (!ReferenceEquals(_clip, value)) _started = false;
                _clip = value;
            }
        }

        public float volume { get { Wake(); return _volume; } set { Wake(); _volume = Mathf.Clamp01(value); } }
        public float pitch { get { Wake(); return _pitch; } set { Wake(); _pitch = value; } }
        public bool loop { get { Wake(); return _loop; } set { Wake(); _loop = value; } }
        public bool mute { get { Wake(); return _mute; } set { Wake(); _mute = value; } }
        /// <summary>0 is the highest priority, 256 the lowest.</summary>
        public int priority { get { Wake(); return _priority; } set { Wake(); _priority = Mathf.Clamp(value, 0, 256); } }
        public bool playOnAwake { get { Wake(); return _playOnAwake; } set { Wake(); _playOnAwake = value; } }
        public float spatialBlend { get { Wake(); return _spatialBlend; } set { Wake(); _spatialBlend = Mathf.Clamp01(value); } }

        /// <summary>Starts the clip from the beginning (restarts it if it was playing).</summary>
        public void Play()
        {
            Wake();
            _woken = true;
            _started = true;
            _startTime = Time.time;
        }

        public void Stop()
        {
            Wake();
            _woken = true;
            _started = false;
        }

        public bool isPlaying
        {
            get
            {
                Wake();
                if (!_started) return false;
                if (!isActiveAndEnabled || !_clip) return false;
                if (_loop) return true;
                if (Time.time - _startTime < _clip.length) return true;
                _started = false;
                return false;
            }
        }

        /// <summary>Playback position in seconds; 0 when not playing. Setting it while playing seeks.</summary>
        public float time
        {
            get
            {
                if (!isPlaying) return 0f;
                float t = Time.time - _startTime;
                float len = _clip.length;
                return _loop && len > 0f ? t % len : t;
            }
            set
            {
                if (isPlaying) _startTime = Time.time - Mathf.Max(0f, value);
            }
        }
    }
}
