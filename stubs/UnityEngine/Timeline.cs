// Stands in for Unity's Timeline package (UnityEngine.Timeline): TrackAsset with its clips, TimelineClip,
// TimelineAsset.MediaType and the attributes that describe a track, as far as Cinemachine's track and a scene
// builder use them. Tracks only hold clips; nothing is played.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    /// <summary>A timeline: here only the media types a track can declare.</summary>
    public class TimelineAsset : PlayableAsset
    {
        public enum MediaType
        {
            Script,
        }
    }

    /// <summary>A clip on a track: the asset it plays and the name shown for it.</summary>
    public class TimelineClip
    {
        internal TimelineClip(Object asset, string displayName)
        {
            this.asset = asset;
            this.displayName = displayName;
        }

        public Object asset { get; set; }
        public string displayName { get; set; }
    }

    /// <summary>A track: an ordered list of clips, and the mixer that a graph makes for them.</summary>
    public abstract class TrackAsset : PlayableAsset
    {
        private readonly List<TimelineClip> clips = new List<TimelineClip>();

        /// <summary>The track's clips, in the order they were made.</summary>
        public IEnumerable<TimelineClip> GetClips() => clips.ToArray();

        /// <summary>Adds a clip playing a new asset of type T, named after the type.</summary>
        public TimelineClip CreateClip<T>() where T : PlayableAsset
        {
            var clip = new TimelineClip(ScriptableObject.CreateInstance<T>(), typeof(T).Name);
            clips.Add(clip);
            return clip;
        }

        /// <summary>Makes the playable that mixes the track's clips: a plain playable with inputCount inputs.</summary>
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
            => Playable.Create(typeof(Playable), null, inputCount);
    }

    /// <summary>The types of clip asset a track accepts.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass) { }
    }

    /// <summary>The kind of media a track plays.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackMediaType : Attribute
    {
        public TrackMediaType(TimelineAsset.MediaType mt) { }
    }

    /// <summary>The type of object a track binds to.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public TrackBindingTypeAttribute(Type type) { }
    }

    /// <summary>The colour the editor draws a track in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { }
    }
}
