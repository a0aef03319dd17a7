// Stand-in for the Unity engine's modules the game touches: 2D rendering (SpriteRenderer, Sprite, Texture2D,
// Material), audio (AudioClip, AudioSource: the speaker prints each clip that starts), Animator, 2D physics
// (Collider2D, BoxCollider2D, Physics2D, LayerMask), Resources (host-registered prefabs, blank placeholders for
// missing art and sound), PlayerPrefs (in memory), Screen, Camera, Input. Not Unity itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture2D : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
        public int width = 1, height = 1;
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // rect and pivot are ignored here, while Unity uses them to cut and anchor the sprite.
            return new Sprite { name = texture.name, texture = texture };
        }
    }

    public class Material : Object
    {
        public Texture2D mainTexture;
    }

    public class AudioClip : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip that started, in order: the speaker's stand-in.</summary>
        public static readonly List<string> played = new List<string>();
        internal static readonly List<AudioSource> s_delayed = new List<AudioSource>();

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        internal float m_playAt;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            s_delayed.Remove(this);
            // isPlaying stays true until Stop, while in Unity it falls back to false once a clip
            // that does not loop has finished.
            isPlaying = true;
            string name = clip == null ? "" : clip.name;
            played.Add(name);
            Console.WriteLine("[audio] " + name);
        }

        public void PlayDelayed(float delay)
        {
            if (delay <= 0f)
            {
                Play();
                return;
            }
            m_playAt = Time.time + delay;
            if (!s_delayed.Contains(this)) s_delayed.Add(this);
        }

        public void Stop()
        {
            s_delayed.Remove(this);
            isPlaying = false;
        }
    }

    /// <summary>Each state runs clipLength seconds; at its end the host's eventFunction gets the state's name,
    /// as the clips' animation events do in the real asset.</summary>
    public class Animator : MonoBehaviour
    {
        public float clipLength = 1f;
        public string eventFunction;
        float m_time;
        bool m_running;

        public string currentState { get; private set; }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentState = stateName;
            m_time = normalizedTime * clipLength;
            m_running = true;
        }

        void Update()
        {
            if (!m_running) return;
            m_time += Time.deltaTime;
            if (m_time < clipLength - 1e-4f) return;
            m_running = false;
            if (eventFunction != null) SendMessage(eventFunction, currentState);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public abstract bool OverlapPoint(Vector2 point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(offset, s);
            return Math.Abs(point.x - c.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(point.y - c.y) <= Math.Abs(size.y * s.y) / 2;
        }
    }

    public static class Physics2D
    {
        /// <summary>Enabled colliders of active objects in a masked layer holding the point, in drawing order.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = ~0)
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (GameObject go in Engine.All())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component comp in go.m_components)
                {
                    Collider2D c = comp as Collider2D;
                    if (c != null && c.enabled && c.OverlapPoint(point)) hits.Add(c);
                }
            }
            return hits.ToArray();
        }
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            // Only Default and UI are known; any other name gives -1, including built-in layers
            // such as Water, which Unity maps to 4.
            return layerName == "Default" ? 0 : layerName == "UI" ? 5 : -1;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> s_builders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();

        /// <summary>The host's prefab under a path; it is built on first load and kept out of the scene.</summary>
        public static void Register(string path, Func<GameObject> builder)
        {
            s_builders[path] = builder;
            s_prefabs.Remove(path);
        }

        internal static void ClearPrefabs()
        {
            s_prefabs.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            Func<GameObject> builder;
            if (s_builders.TryGetValue(path, out builder))
            {
                GameObject prefab;
                if (!s_prefabs.TryGetValue(path, out prefab))
                {
                    bool was = Engine.building;
                    Engine.building = true;
                    prefab = builder();
                    Engine.building = was;
                    Engine.roots.Remove(prefab);
                    s_prefabs[path] = prefab;
                }
                return typeof(T) == typeof(GameObject) ? prefab as T : prefab.GetComponent<T>();
            }
            // A path with no builder gives a blank sprite, texture or clip named after the path,
            // where Unity's Resources.Load gives null.
            if (typeof(T) == typeof(Sprite)) return new Sprite { name = path, texture = new Texture2D { name = path } } as T;
            if (typeof(T) == typeof(Texture2D)) return new Texture2D { name = path } as T;
            if (typeof(T) == typeof(AudioClip)) return new AudioClip { name = path } as T;
            return null;
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return s_values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetInt(string key, int value) { s_values[key] = value; }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return s_values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetString(string key, string value) { s_values[key] = value; }
        public static bool HasKey(string key) { return s_values.ContainsKey(key); }
        public static void DeleteKey(string key) { s_values.Remove(key); }
        public static void DeleteAll() { s_values.Clear(); }
        public static void Save() { }
    }

    public static class Screen
    {
        public static int width = 750;
        public static int height = 1334;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// This is one fixed camera that is not an object of the scene, where Unity returns the
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get; } = new Camera();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // The screen point comes back unchanged, where Unity maps it through the camera's
            // projection.
            return position;
        }
    }

    public static class Input
    {
        internal static bool s_down;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_down;
        }
    }
}
