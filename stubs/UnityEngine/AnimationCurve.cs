// Stands in for UnityEngine.AnimationCurve and Keyframe (the engine's keyframed float curve), written from the documented behaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>One key of a curve: a value at a time, with the slopes arriving at and leaving it.</summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        /// <summary>Key with flat (zero) tangents.</summary>
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    /// <summary>
    /// Keys kept sorted by time. Evaluate holds the first/last value outside the keyed range and
    /// uses cubic Hermite interpolation with the keys' tangents in between.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>A copy of the keys; setting replaces them all (sorted by time).</summary>
        public Keyframe[] keys
        {
            get => m_Keys.ToArray();
            set
            {
                m_Keys.Clear();
                if (value == null) return;
                // OrderBy is stable: keys with equal times keep their given order.
                m_Keys.AddRange(value.OrderBy(k => k.time));
            }
        }

        public int length => m_Keys.Count;

        /// <summary>Adds a key with flat tangents; returns its index, or -1 (adding nothing) if a key already has that time.</summary>
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

        /// <summary>Adds the key; returns its index, or -1 (adding nothing) if a key already has that time.</summary>
        public int AddKey(Keyframe key)
        {
            for (int i = 0; i < m_Keys.Count; i++)
                if (m_Keys[i].time == key.time) return -1;
            return Insert(key);
        }

        /// <summary>
        /// Replaces the key at index with 'key' and returns where it ended up. If another key already
        /// sits at key.time, the replaced key's old time is kept instead.
        /// </summary>
        public int MoveKey(int index, Keyframe key)
        {
            if (index < 0 || index >= m_Keys.Count)
                throw new ArgumentOutOfRangeException(nameof(index), "AnimationCurve.MoveKey: index out of bounds.");
            float oldTime = m_Keys[index].time;
            m_Keys.RemoveAt(index);
            for (int i = 0; i < m_Keys.Count; i++)
                if (m_Keys[i].time == key.time) { key.time = oldTime; break; }
            return Insert(key);
        }

        int Insert(Keyframe key)
        {
            int at = 0;
            while (at < m_Keys.Count && m_Keys[at].time <= key.time) at++;
            m_Keys.Insert(at, key);
            return at;
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;

            int i = 1;
            while (m_Keys[i].time < time) i++;
            Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
            if (time == k1.time) return k1.value;

            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            // An infinite tangent means a step: hold the left key's value.
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;

            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            return (2f * s3 - 3f * s2 + 1f) * k0.value
                 + (s3 - 2f * s2 + s) * m0
                 + (-2f * s3 + 3f * s2) * k1.value
                 + (s3 - s2) * m1;
        }

        /// <summary>Straight line from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, slope, slope),
                new Keyframe(timeEnd, valueEnd, slope, slope));
        }
    }
}
