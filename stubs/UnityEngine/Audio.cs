// Stands in for Unity's audio: AudioClip and AudioSource (no sound is made; only the timing of playback is kept).
using System;

namespace UnityEngine
{
    /// <summary>A clip of silence; only its size and rate matter.</summary>
    public sealed class AudioClip : Object
    {
        private int _samples;
        private int _frequency;

        private AudioClip() { }

        /// <summary>A clip of lengthSamples samples per channel at frequency Hz.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples < 0) throw new ArgumentException("lengthSamples must not be negative");
            if (channels < 1) throw new ArgumentException("channels must be at least 1");
            if (frequency < 1) throw new ArgumentException("frequency must be at least 1");
            var clip = new AudioClip { _samples = lengthSamples, _frequency = frequency };
            clip.name = name;
            return clip;
        }

        /// <summary>Seconds: samples / frequency.</summary>
        public float length => (float)_samples / _frequency;
    }

    /// <summary>
    /// Keeps only the timing of playback: after Play, isPlaying holds for the clip's length in Time.time
    /// (for ever when looping), and never while the source is disabled, its object inactive or it has no clip.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private AudioClip _clip;
        private float _volume = 1f;
        private int _priority = 128;
        private float _spatialBlend;
        public float pitch = 1f;
        public bool loop;

        [NonSerialized] private bool _started;
        [NonSerialized] private float _startTime;

        /// <summary>Assigning a different clip stops the one playing.</summary>
        public AudioClip clip
        {
            get { return _clip; }
            set
            {
                if (!ReferenceEquals(_clip, value)) _started = false;
                _clip = value;
            }
        }

        public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
        /// <summary>0 is the highest priority, 256 the lowest.</summary>
        public int priority { get { return _priority; } set { _priority = Mathf.Clamp(value, 0, 256); } }
        public float spatialBlend { get { return _spatialBlend; } set { _spatialBlend = Mathf.Clamp01(value); } }

        /// <summary>Starts the clip from the beginning (restarts it if it was playing).</summary>
        public void Play()
        {
            _started = true;
            _startTime = Time.time;
        }

        public bool isPlaying
        {
            get
            {
                if (!_started || !isActiveAndEnabled || !_clip) return false;
                if (loop || Time.time - _startTime < _clip.length) return true;
                _started = false;
                return false;
            }
        }
    }
}
