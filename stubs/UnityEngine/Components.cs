// Stand-in for Unity's renderers, camera (visibility messages only, nothing is drawn), audio and
// animation components. Sounds and clips keep their state; nothing is played out loud.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material
    {
        public Vector2 mainTextureOffset;
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        [EngineState] internal bool visible;
        // The colours of the last property block set, as `show` prints them.
        public Dictionary<string, Color> propertyBlock = new Dictionary<string, Color>();

        public void SetPropertyBlock(MaterialPropertyBlock properties) => propertyBlock = new Dictionary<string, Color>(properties.colors);

        // A renderer is visible while some camera's view holds its object's position.
        internal static void UpdateVisibility()
        {
            var views = Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Camera>())
                .Where(c => c.enabled && !c.destroyed).Select(c => c.View).ToList();
            var renderers = Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Renderer>()).ToList();
            foreach (var r in renderers)
            {
                bool now = r.enabled && !r.destroyed && views.Any(v => v.Contains(r.transform.position));
                if (now == r.visible) continue;
                r.visible = now;
                Engine.Send(r.gameObject, now ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public void SetVertexCount(int count) => System.Array.Resize(ref positions, count);
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public void SetPositions(Vector3[] newPositions)
        {
            for (int i = 0; i < newPositions.Length && i < positions.Length; i++) positions[i] = newPositions[i];
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5, aspect = 16f / 9;

        internal Rect View
        {
            get
            {
                Vector2 half = new Vector2(orthographicSize * aspect, orthographicSize);
                return new Rect((Vector2)transform.position - half, half * 2);
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool mute, playOnAwake;
        [EngineState] bool playing, paused;
        public bool isPlaying => playing && !paused;

        internal override void EngineAwake()
        {
            if (playOnAwake && enabled) Play();
        }
        public void Play() { playing = true; paused = false; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() => paused = playing;
        public void UnPause() => paused = false;
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    // A legacy animation: Play starts a clip by name, and it plays for its length in scaled time.
    public class Animation : Behaviour
    {
        public Dictionary<string, float> clipLengths = new Dictionary<string, float>();
        [EngineState] string current;
        [EngineState] float endTime;

        public bool Play(string animation)
        {
            if (!clipLengths.TryGetValue(animation, out var length)) return false;
            current = animation;
            endTime = Time.time + length;
            return true;
        }
        public bool IsPlaying(string name) => current == name && Time.time < endTime;
    }
}
