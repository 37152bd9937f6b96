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
        public override string ToString() => name ?? "";
    }

    public interface IExposedPropertyTable
    {
        void SetReferenceValue(PropertyName id, Object value);
        Object GetReferenceValue(PropertyName id, out bool idValid);
        void ClearReferenceValue(PropertyName id);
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
        public void ClearReferenceValue(PropertyName id) => map.Remove(id);
    }

    public interface IPlayableBehaviour { }
    public abstract class PlayableBehaviour : IPlayableBehaviour { }

    public struct PlayableGraph
    {
        IExposedPropertyTable resolver;
        public static PlayableGraph Create() => new PlayableGraph { resolver = new ExposedPropertyTable() };
        public IExposedPropertyTable GetResolver() => resolver;
        public void SetResolver(IExposedPropertyTable r) => resolver = r;
    }

    internal sealed class PlayableNode { public int inputs; public IPlayableBehaviour behaviour; }

    public struct Playable
    {
        internal PlayableNode node;
        public static Playable Create(PlayableGraph graph, int inputCount = 0) => new Playable { node = new PlayableNode { inputs = inputCount } };
        public bool IsValid() => node != null;
        public int GetInputCount() => node?.inputs ?? 0;
        public void SetInputCount(int value) { if (node != null) node.inputs = value; }
    }

    public struct ScriptPlayable<T> where T : class, IPlayableBehaviour, new()
    {
        PlayableNode node;
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
            => new ScriptPlayable<T> { node = new PlayableNode { inputs = inputCount, behaviour = new T() } };
        public T GetBehaviour() => node?.behaviour as T;
        public bool IsValid() => node != null;
        public int GetInputCount() => node?.inputs ?? 0;
        public void SetInputCount(int value) { if (node != null) node.inputs = value; }
        public static implicit operator Playable(ScriptPlayable<T> p) => new Playable { node = p.node };
        public static explicit operator ScriptPlayable<T>(Playable p)
        {
            if (p.node != null && !(p.node.behaviour is T)) throw new InvalidCastException();
            return new ScriptPlayable<T> { node = p.node };
        }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Create(graph);
    }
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
        public enum MediaType { Animation, Audio, Texture, Video, Script, Hybrid, Group }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;
        public TrackClipTypeAttribute(Type clipClass) { inspectedType = clipClass; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackMediaTypeAttribute : Attribute
    {
        public readonly TimelineAsset.MediaType m_MediaType;
        public TrackMediaTypeAttribute(TimelineAsset.MediaType mt) { m_MediaType = mt; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;
        public TrackBindingTypeAttribute(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public Color color { get; }
        public TrackColorAttribute(float r, float g, float b) { color = new Color(r, g, b); }
    }
}
