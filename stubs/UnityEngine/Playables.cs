// Stand-in for Unity's Playables and Timeline API (UnityEngine.Playables, UnityEngine.Timeline, exposed references).
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine
{
    // A record struct: equal when the names are equal.
    public record struct PropertyName(string name)
    {
        public static implicit operator PropertyName(string name) => new PropertyName(name);
    }

    public interface IExposedPropertyTable
    {
        void SetReferenceValue(PropertyName id, Object value);
        Object GetReferenceValue(PropertyName id, out bool idValid);
    }

    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;
        public Object defaultValue;
        // The resolver's binding wins, then defaultValue; a destroyed object counts as none.
        public T Resolve(IExposedPropertyTable resolver)
        {
            bool ok = false;
            Object v = resolver != null ? resolver.GetReferenceValue(exposedName, out ok) : null;
            if (ok && v != null && v is T t) return t;
            return defaultValue != null ? defaultValue as T : null;
        }
    }
}

namespace UnityEngine.Playables
{
    // A plain name-to-object table, used as a graph's resolver.
    public class ExposedPropertyTable : IExposedPropertyTable
    {
        readonly Dictionary<PropertyName, Object> map = new Dictionary<PropertyName, Object>();
        public void SetReferenceValue(PropertyName id, Object value) => map[id] = value;
        public Object GetReferenceValue(PropertyName id, out bool idValid) { idValid = map.TryGetValue(id, out var v); return v; }
    }

    public interface IPlayableBehaviour { }
    public abstract class PlayableBehaviour : IPlayableBehaviour { }

    public struct PlayableGraph
    {
        IExposedPropertyTable resolver;
        /// <summary>
        /// The graph gets an empty table as its resolver here, while in Unity a new graph has none,
        /// so GetResolver gives null until SetResolver is called.
        /// </summary>
        public static PlayableGraph Create() => new PlayableGraph { resolver = new ExposedPropertyTable() };
        public IExposedPropertyTable GetResolver() => resolver;
    }

    internal sealed class PlayableNode { public int inputs; public IPlayableBehaviour behaviour; }

    public struct Playable
    {
        internal PlayableNode node;
        public static Playable Create(PlayableGraph graph, int inputCount = 0) => new Playable { node = new PlayableNode { inputs = inputCount } };
        public int GetInputCount() => node?.inputs ?? 0;
    }

    public struct ScriptPlayable<T> where T : class, IPlayableBehaviour, new()
    {
        PlayableNode node;
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
            => new ScriptPlayable<T> { node = new PlayableNode { inputs = inputCount, behaviour = new T() } };
        public T GetBehaviour() => node?.behaviour as T;
        public void SetInputCount(int value) { if (node != null) node.inputs = value; }
        public static implicit operator Playable(ScriptPlayable<T> p) => new Playable { node = p.node };
        public static explicit operator ScriptPlayable<T>(Playable p)
        {
            if (p.node != null && !(p.node.behaviour is T)) throw new InvalidCastException();
            return new ScriptPlayable<T> { node = p.node };
        }
    }

    public abstract class PlayableAsset : ScriptableObject { }
}

namespace UnityEngine.Timeline
{
    public class TimelineClip
    {
        public Object asset;
        public string displayName;
    }

    public abstract class TrackAsset : PlayableAsset
    {
        readonly List<TimelineClip> clips = new List<TimelineClip>();
        public IEnumerable<TimelineClip> GetClips() => clips;
        public TimelineClip CreateClip<T>() where T : ScriptableObject, new()
        {
            var clip = new TimelineClip { asset = ScriptableObject.CreateInstance<T>(), displayName = typeof(T).Name };
            clips.Add(clip);
            return clip;
        }
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => Playable.Create(graph, inputCount);
    }

    public class TimelineAsset : PlayableAsset
    {
        public enum MediaType { Script }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackMediaTypeAttribute : Attribute
    {
        public TrackMediaTypeAttribute(TimelineAsset.MediaType mt) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public TrackBindingTypeAttribute(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        /// <summary>
        /// The color is dropped here, while Unity keeps it on the attribute for the editor to tint
        /// the track.
        /// </summary>
        public TrackColorAttribute(float r, float g, float b) { }
    }
}
