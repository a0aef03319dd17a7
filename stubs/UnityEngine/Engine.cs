// Not a Unity type: the host's handle on the engine stand-in. It runs frames of 1/30 s in Unity's order
// (Start, Update, coroutines, Invoke, tweens, delayed sounds, end-of-frame Destroy), taps and drags the pointer,
// clones objects for Instantiate and empties the world between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float resumeAt;
            public int lastFrame;
        }

        class Pending
        {
            public MonoBehaviour owner;
            public Object target;
            public string method;
            public float at;
            public int frame;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool building;
        internal static bool inFrame;
        internal static int frame;

        static readonly List<Routine> s_routines = new List<Routine>();
        static readonly List<Pending> s_invokes = new List<Pending>();
        static readonly List<Pending> s_destroys = new List<Pending>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

        /// <summary>Every object in the scene, depth first, prefabs left out.</summary>
        internal static List<GameObject> All()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject go in roots.ToArray()) AddTree(go, all);
            return all;
        }

        static void AddTree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.m_children.ToArray()) AddTree(child.gameObject, all);
        }

        /// <summary>Awake, Start and Update are found by name, public or private, on the class or its bases.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_methods[key] = found;
            return found;
        }

        /// <summary>As Unity does, an exception in a script is logged and the frame goes on.</summary>
        internal static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m != null) Safe(() => m.Invoke(mb, null));
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.m_awoken) return;
            mb.m_awoken = true;
            Call(mb, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_destroyed) Awake(mb);
            }
            foreach (Transform child in go.transform.m_children.ToArray()) AwakeTree(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine { owner = owner };
            r.stack.Push(routine);
            if (Advance(r)) s_routines.Add(r);
            return new Coroutine();
        }

        /// <summary>Runs a coroutine to its next yield; false once it has ended.</summary>
        static bool Advance(Routine r)
        {
            r.lastFrame = frame;
            while (r.stack.Count > 0)
            {
                IEnumerator e = r.stack.Peek();
                bool more = false;
                Safe(() => more = e.MoveNext());
                if (!more)
                {
                    r.stack.Pop();
                    continue;
                }
                IEnumerator nested = e.Current as IEnumerator;
                if (nested != null)
                {
                    r.stack.Push(nested);
                    continue;
                }
                WaitForSeconds wait = e.Current as WaitForSeconds;
                // Any other yielded value, including the Coroutine that StartCoroutine returns,
                // resumes the routine on the next frame, whereas Unity holds the outer routine
                // until a yielded Coroutine has ended.
                r.resumeAt = wait != null ? Time.time + wait.m_seconds : 0f;
                return true;
            }
            return false;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            s_invokes.Add(new Pending { owner = owner, method = method, at = Time.time + time, frame = frame });
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            s_invokes.RemoveAll(p => p.owner == (object)owner);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null) s_destroys.Add(new Pending { target = obj, at = Time.time + t, frame = frame });
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
                return;
            }
            Transform t = go.transform;
            if (t.m_parent != null) t.m_parent.m_children.Remove(t);
            else roots.Remove(go);
            // The tree is only unlinked and marked; no OnDestroy is called, unlike Unity, which
            // sends OnDestroy to each script of a destroyed object.
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            foreach (Component c in go.m_components) c.m_destroyed = true;
            foreach (Transform child in go.transform.m_children) MarkDestroyed(child.gameObject);
        }

        /// <summary>Clones the whole tree with every component, remapping references inside the tree as Unity does;
        /// the clone's active objects then wake.</summary>
        internal static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            clone.m_dontDestroy = false;
            foreach (Object copy in map.Values)
            {
                if (copy is Component) Remap(copy, map);
            }
            roots.Add(clone);
            AwakeTree(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = (GameObject)source.ShallowCopy();
            go.m_components = new List<Component>();
            map[source] = go;
            foreach (Component c in source.m_components)
            {
                Component copy = (Component)c.ShallowCopy();
                MonoBehaviour mb = copy as MonoBehaviour;
                if (mb != null) mb.m_awoken = mb.m_started = false;
                go.m_components.Add(copy);
                map[c] = copy;
            }
            go.transform = (Transform)map[source.transform];
            go.transform.m_parent = null;
            go.transform.m_children = new List<Transform>();
            foreach (Transform child in source.transform.m_children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.m_parent = go.transform;
                go.transform.m_children.Add(childCopy.transform);
            }
            return go;
        }

        static void Remap(Object copy, Dictionary<Object, Object> map)
        {
            for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "m_parent" || f.Name == "m_children") continue;
                    // Only direct references, arrays and UnityEvent listeners are remapped, so a
                    // List field of the clone still points at the original's list and the objects
                    // in it, while Unity gives the clone its own serialized list that refers into
                    // the clone.
                    object value = f.GetValue(copy);
                    Object obj = value as Object;
                    Array array = value as Array;
                    Events.UnityEventBase evt = value as Events.UnityEventBase;
                    if (obj != null && map.ContainsKey(obj)) f.SetValue(copy, map[obj]);
                    else if (array != null)
                    {
                        Array a = (Array)array.Clone();
                        for (int i = 0; i < a.Length; i++)
                        {
                            Object item = a.GetValue(i) as Object;
                            if (item != null && map.ContainsKey(item)) a.SetValue(map[item], i);
                        }
                        f.SetValue(copy, a);
                    }
                    else if (evt != null)
                    {
                        Events.UnityEventBase e = (Events.UnityEventBase)Activator.CreateInstance(evt.GetType());
                        foreach (Delegate d in evt.Listeners)
                        {
                            Object target = d.Target as Object;
                            e.Listeners.Add(target != null && map.ContainsKey(target) ? Delegate.CreateDelegate(d.GetType(), map[target], d.Method) : d);
                        }
                        f.SetValue(copy, e);
                    }
                }
            }
        }

        /// <summary>Runs frames of 1/30 s for the given game time.</summary>
        public static void Step(float seconds)
        {
            int n = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < n; i++) Frame();
        }

        static void Frame()
        {
            frame++;
            inFrame = true;
            Time.deltaTime = FrameTime;
            Time.time = frame * FrameTime;
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in All())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null) behaviours.Add(mb);
                }
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_awoken && !mb.m_started && mb.enabled && !mb.m_destroyed)
                {
                    mb.m_started = true;
                    // A Start declared as IEnumerator is only called here, so its body never runs,
                    // whereas Unity starts an IEnumerator Start as a coroutine.
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_started && mb.enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) Call(mb, "Update");
            }
            foreach (Routine r in s_routines.ToArray())
            {
                if (r.owner.m_destroyed || !r.owner.gameObject.activeInHierarchy) s_routines.Remove(r);
                else if (r.lastFrame < frame && Time.time + 1e-4f >= r.resumeAt && !Advance(r)) s_routines.Remove(r);
            }
            foreach (Pending p in s_invokes.ToArray())
            {
                if (p.frame >= frame || Time.time + 1e-4f < p.at || !s_invokes.Remove(p)) continue;
                if (!p.owner.m_destroyed) Call(p.owner, p.method);
            }
            DG.Tweening.DOTween.Tick(FrameTime);
            foreach (AudioSource s in AudioSource.s_delayed.ToArray())
            {
                if (Time.time + 1e-4f >= s.m_playAt && !s.m_destroyed) s.Play();
            }
            foreach (Pending p in s_destroys.ToArray())
            {
                if (Time.time + 1e-4f < p.at) continue;
                s_destroys.Remove(p);
                DestroyNow(p.target);
            }
            Input.s_down = false;
            inFrame = false;
            SceneManager.LoadPending();
        }

        static bool Blocked()
        {
            return GameObject.FindGameObjectWithTag("Blocker") != null;
        }

        static void Send<T>(GameObject go, Action<T> action)
        {
            // Handlers are looked for on this object alone, while Unity's event system walks up to
            // the nearest parent that handles the event.
            foreach (Component c in go.m_components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (c is T && (b == null || b.enabled) && !c.m_destroyed && go.activeInHierarchy) Safe(() => action((T)(object)c));
            }
        }

        /// <summary>Clicks an active object's handlers and presses the mouse on its position for one frame;
        /// false while a blocker is up.</summary>
        public static bool Tap(GameObject go)
        {
            if (Blocked()) return false;
            Input.mousePosition = go.transform.position;
            PointerEventData data = new PointerEventData { position = go.transform.position };
            // The click goes straight to the given object, whatever lies over it, and only a
            // Blocker-tagged object stops it, while Unity sends it to the topmost raycast target
            // under the pointer.
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            Input.s_down = true;
            Frame();
            return true;
        }

        /// <summary>Drags an object's handlers in a line from its position to a point, one frame a step;
        /// false while a blocker is up.</summary>
        public static bool Drag(GameObject go, Vector3 to, int steps = 10)
        {
            if (Blocked()) return false;
            Vector3 from = go.transform.position;
            PointerEventData data = new PointerEventData { position = from };
            Send<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            for (int i = 1; i <= steps; i++)
            {
                data.position = Vector3.LerpUnclamped(from, to, (float)i / steps);
                Send<IDragHandler>(go, h => h.OnDrag(data));
                Frame();
            }
            Send<IEndDragHandler>(go, h => h.OnEndDrag(data));
            return true;
        }

        /// <summary>Empties the world, PlayerPrefs, tweens, time, the speaker and the plug-ins' answers.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear();
            s_routines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            DG.Tweening.DOTween.Clear();
            AudioSource.s_delayed.Clear();
            AudioSource.played.Clear();
            PlayerPrefs.DeleteAll();
            Resources.ClearPrefabs();
            SceneManager.Reset();
            PluginManager.Instance = new PluginManager();
            ModuleManager.Instance = new ModuleManager();
            Input.s_down = false;
            Screen.width = 750;
            Screen.height = 1334;
            frame = 0;
            Time.time = 0f;
            building = inFrame = false;
        }
    }
}
