// Stands in for Unity's Playables API (UnityEngine.Playables: PlayableAsset, PlayableBehaviour, Playable,
// ScriptPlayable<T>, PlayableGraph, PlayableDirector) and the exposed-reference types it uses (UnityEngine:
// ExposedReference<T>, IExposedPropertyTable, PropertyName), as far as Cinemachine's timeline track and a scene
// builder use them. A graph here only holds its resolver and playables only their input count; nothing is evaluated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A name used as a key of exposed references; equal strings give equal names.</summary>
    public struct PropertyName : IEquatable<PropertyName>
    {
        private readonly string text;

        public PropertyName(string name) { text = name ?? string.Empty; }

        public static implicit operator PropertyName(string name) => new PropertyName(name);

        public bool Equals(PropertyName other) => string.Equals(text ?? string.Empty, other.text ?? string.Empty, StringComparison.Ordinal);
        public override bool Equals(object obj) => obj is PropertyName other && Equals(other);
        public override int GetHashCode() => (text ?? string.Empty).GetHashCode();
        public override string ToString() => text ?? string.Empty;
    }

    /// <summary>A table that resolves exposed references by name (a PlayableDirector is one).</summary>
    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(PropertyName id, out bool idValid);
    }

    /// <summary>A reference to a scene object kept by name, resolved at run time through a table.</summary>
    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;
        public Object defaultValue;

        /// <summary>The table's value for exposedName when the table has one, else defaultValue; either as T, or null.</summary>
        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                Object value = resolver.GetReferenceValue(exposedName, out bool found);
                if (found)
                    return value as T;
            }
            return defaultValue as T;
        }
    }
}

namespace UnityEngine.Playables
{
    /// <summary>An asset that can make playables (clips and tracks are ones).</summary>
    public abstract class PlayableAsset : ScriptableObject
    {
    }

    /// <summary>The user logic of a ScriptPlayable.</summary>
    public abstract class PlayableBehaviour
    {
    }

    /// <summary>The state behind a playable handle: what it plays and how many inputs it has.</summary>
    internal sealed class PlayableNode
    {
        internal Type type;
        internal PlayableBehaviour behaviour;
        internal int inputCount;

        internal static PlayableNode Get(PlayableNode node)
            => node ?? throw new InvalidOperationException("The Playable is invalid.");
    }

    /// <summary>A node of a PlayableGraph.</summary>
    public struct Playable
    {
        internal readonly PlayableNode node;

        internal Playable(PlayableNode node) { this.node = node; }

        internal static Playable Create(Type type, PlayableBehaviour behaviour, int inputCount)
            => new Playable(new PlayableNode { type = type, behaviour = behaviour, inputCount = Math.Max(0, inputCount) });

        public int GetInputCount() => PlayableNode.Get(node).inputCount;
        /// <summary>The behaviour type of a ScriptPlayable, typeof(Playable) for a plain one.</summary>
        public Type GetPlayableType() => PlayableNode.Get(node).type;
    }

    /// <summary>A playable driven by a PlayableBehaviour of type T.</summary>
    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        private readonly PlayableNode node;

        private ScriptPlayable(PlayableNode node) { this.node = node; }

        /// <summary>Makes a new T and a playable with inputCount inputs in the graph.</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
            => new ScriptPlayable<T>(Playable.Create(typeof(T), new T(), inputCount).node);

        public void SetInputCount(int value) => PlayableNode.Get(node).inputCount = Math.Max(0, value);

        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable(playable.node);
    }

    /// <summary>A set of playables and the table their exposed references resolve through.</summary>
    public struct PlayableGraph
    {
        private sealed class Data
        {
            internal IExposedPropertyTable resolver;
        }

        private Data data;

        public static PlayableGraph Create() => new PlayableGraph { data = new Data() };

        public void SetResolver(IExposedPropertyTable resolver)
        {
            if (data == null)
                throw new InvalidOperationException("The PlayableGraph is invalid.");
            data.resolver = resolver;
        }

        /// <summary>The table set by SetResolver, null when none was.</summary>
        public IExposedPropertyTable GetResolver() => data?.resolver;
    }

    /// <summary>The component that holds the scene objects a timeline's exposed references name.</summary>
    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        private readonly Dictionary<PropertyName, Object> references = new Dictionary<PropertyName, Object>();

        public void SetReferenceValue(PropertyName id, Object value) => references[id] = value;

        /// <summary>The value set for id; idValid tells whether one was set.</summary>
        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            idValid = references.TryGetValue(id, out Object value);
            return value;
        }
    }
}
