// Stand-in for Unity's UI, event and scene modules (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems,
// UnityEngine.SceneManagement): only what the game's scripts call. Scenes are built by builders the host
// registers, as the editor's scene files would be.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract List<Delegate> Listeners { get; }
    }

    public class UnityEvent : UnityEventBase
    {
        List<Delegate> m_calls = new List<Delegate>();

        internal override List<Delegate> Listeners { get { return m_calls; } }

        public void AddListener(UnityAction call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_calls.Remove(call); }
        public void RemoveAllListeners() { m_calls.Clear(); }

        public void Invoke()
        {
            foreach (Delegate call in m_calls.ToArray()) ((UnityAction)call)();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<Delegate> m_calls = new List<Delegate>();

        internal override List<Delegate> Listeners { get { return m_calls; } }

        public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_calls.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in m_calls.ToArray()) ((UnityAction<T0>)call)(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        /// <summary>
        /// Empty here; Unity's SetNativeSize resizes the RectTransform to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class RawImage : Graphic
    {
        public Texture2D texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        /// <summary>
        /// Raises onClick unconditionally, even when the button is disabled; Unity's Button ignores
        /// clicks unless it is active and interactable, and answers only the left button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            onClick.Invoke();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static string s_active = "";
        static string s_pending;

        /// <summary>The host's builder for a scene: it makes what the scene file would hold.</summary>
        public static void Register(string sceneName, Action builder)
        {
            s_builders[sceneName] = builder;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = s_active };
        }

        /// <summary>Within a frame the load completes at the frame's end, as in Unity.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!s_builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            if (Engine.inFrame) s_pending = sceneName;
            else Load(sceneName);
        }

        internal static void LoadPending()
        {
            string name = s_pending;
            s_pending = null;
            if (name != null) Load(name);
        }

        internal static void Reset()
        {
            s_active = "";
            s_pending = null;
        }

        static void Load(string sceneName)
        {
            foreach (GameObject go in Engine.roots.ToArray())
            {
                if (!go.m_dontDestroy) Engine.DestroyNow(go);
            }
            s_active = sceneName;
            Console.WriteLine("[scene] " + sceneName);
            Engine.building = true;
            try
            {
                s_builders[sceneName]();
            }
            finally
            {
                Engine.building = false;
            }
            foreach (GameObject go in Engine.roots.ToArray()) Engine.AwakeTree(go);
        }
    }
}
