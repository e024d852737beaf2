// Stand-in for the Unity player (the host, not the real engine): loads a scene built in code,
// delivers the lifecycle messages, runs the frames in real time and takes a player's taps and
// drags as typed commands.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>Exceptions thrown by the game's messages and handlers; each is printed, and the frame goes on, as in Unity.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        static int holdBack;
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool quitRequested;

        /// <summary>Each command with the number of arguments it takes.</summary>
        static readonly Dictionary<string, int> Arguments = new Dictionary<string, int>
        {
            ["tap"] = 1, ["drag"] = 2, ["wait"] = 1, ["show"] = 0, ["pause"] = 0, ["resume"] = 0, ["quit"] = 0,
        };

        // Scenes and roots

        internal static void AddRoot(GameObject go)
        {
            SceneManager.active ??= new SceneData { name = "Untitled", isLoaded = true };
            SceneManager.active.roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) => SceneManager.active?.roots.Remove(go);

        /// <summary>Loads a scene as Unity does: built with awakening held back, then Awake and OnEnable in hierarchy order, then the scene events.</summary>
        public static void LoadScene(string name, Action build)
        {
            Scene previous = SceneManager.GetActiveScene();
            SceneData old = SceneManager.active;
            if (old != null)
            {
                foreach (GameObject root in old.roots.ToArray())
                    DestroyNow(root);
                pendingDestroy.Clear();
                old.isLoaded = false;
                SceneManager.active = null;
                SceneManager.OnUnloaded(previous);
            }
            SceneManager.active = new SceneData { name = name, path = "Assets/Scenes/" + name + ".unity", isLoaded = true };
            holdBack++;
            try { build(); }
            finally { holdBack--; }
            foreach (GameObject root in SceneManager.active.roots.ToArray())
                OnActiveChanged(root, false);
            SceneManager.OnLoaded(previous);
        }

        static List<MonoBehaviour> Behaviours(GameObject go, List<MonoBehaviour> list = null)
        {
            list ??= new List<MonoBehaviour>();
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour m)
                    list.Add(m);
            }
            foreach (Transform child in go.transform.children.ToArray())
                Behaviours(child.gameObject, list);
            return list;
        }

        static List<MonoBehaviour> AllBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject root in SceneManager.active?.roots.ToArray() ?? new GameObject[0])
                Behaviours(root, list);
            return list;
        }

        // Messages

        static MethodInfo Find(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name), out MethodInfo method))
                return method;
            for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            }
            return methods[(type, name)] = method;
        }

        static void Send(MonoBehaviour m, string message, params object[] args)
        {
            MethodInfo method = Find(m.GetType(), message, args.Length);
            if (method == null)
                return;
            try { method.Invoke(m, args); }
            catch (TargetInvocationException e) { Report(e.InnerException, m.GetType().Name + "." + message); }
        }

        static void Report(Exception e, string where)
        {
            Exceptions.Add(e);
            Console.WriteLine("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message);
            Console.WriteLine(e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }

        /// <summary>Awake once, then OnEnable, for a behaviour whose object is active in the hierarchy.</summary>
        internal static void Awaken(MonoBehaviour m)
        {
            if (holdBack > 0 || m.destroyed || !m.gameObject.activeInHierarchy)
                return;
            if (!m.awoken)
            {
                m.awoken = true;
                Send(m, "Awake");
            }
            if (!m.live && m.enabled && !m.destroyed && m.gameObject.activeInHierarchy)
            {
                m.live = true;
                Send(m, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour m)
        {
            if (!m.gameObject.activeInHierarchy)
                m.coroutines.Clear();
            if (!m.live)
                return;
            m.live = false;
            Send(m, "OnDisable");
        }

        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            bool active = go.activeInHierarchy;
            if (holdBack > 0 || active == wasActive)
                return;
            foreach (MonoBehaviour m in Behaviours(go))
            {
                if (active)
                    Awaken(m);
                else if (!m.gameObject.activeInHierarchy)
                    Disable(m);
            }
        }

        internal static void OnEnabledChanged(MonoBehaviour m)
        {
            if (holdBack > 0)
                return;
            if (m.enabled)
                Awaken(m);
            else
                Disable(m);
        }

        /// <summary>Sends an application message (OnApplicationQuit, OnApplicationFocus, OnApplicationPause) to every live behaviour.</summary>
        static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour m in AllBehaviours())
            {
                if (m.live)
                    Send(m, message, args);
            }
        }

        // Instantiate and Destroy

        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            holdBack++;
            try
            {
                copy = CloneTree(source, map);
                foreach (KeyValuePair<object, object> pair in map.ToArray())
                {
                    if (pair.Key is Component c && !(c is Transform))
                        CopyFields(c, (Component)pair.Value, map);
                }
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, false);
                copy.transform.position = position;
                // In Unity, the rotation given to Instantiate with a position, rotation and parent
                // is a world rotation. This stub sets it as the local rotation, so the result
                // differs whenever the parent is itself rotated.
                copy.transform.localRotation = rotation;
            }
            finally { holdBack--; }
            OnActiveChanged(copy, false);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.localRotation = source.transform.localRotation;
            ((RectTransform)copy.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(component);
                map[c] = component;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(Component source, Component copy, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Every instance field of the component is copied here, private and non-serialized
                // ones included. Unity's Instantiate carries over only serialized fields, so other
                // fields in a Unity clone start from their initializers.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, Remap(f.GetValue(source), map));
            }
            if (source is Behaviour b)
                ((Behaviour)copy).enabled = b.enabled;
        }

        /// <summary>References to objects inside the copied tree point at their copies; others stay.</summary>
        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            if (map.TryGetValue(value, out object mapped))
                return mapped;
            if (value is UnityEventBase unityEvent)
                return unityEvent.Copy(o => o != null && map.TryGetValue(o, out object m) ? m : o);
            if (value is Array array && !array.GetType().GetElementType().IsValueType)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is System.Collections.IList list && value.GetType().IsGenericType && !value.GetType().GetGenericArguments()[0].IsValueType)
            {
                var copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        internal static void Destroy(Object obj)
        {
            if (obj)
                pendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            GameObject go = obj as GameObject;
            List<MonoBehaviour> behaviours = go != null ? Behaviours(go) : obj is MonoBehaviour single ? new List<MonoBehaviour> { single } : new List<MonoBehaviour>();
            foreach (MonoBehaviour m in behaviours)
            {
                m.coroutines.Clear();
                if (m.live)
                {
                    m.live = false;
                    Send(m, "OnDisable");
                }
            }
            foreach (MonoBehaviour m in behaviours)
            {
                if (m.awoken)
                    Send(m, "OnDestroy");
            }
            if (go == null)
            {
                var component = (Component)obj;
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            if (go.transform.parent is null)
                RemoveRoot(go);
            else
                go.transform.parent.children.Remove(go.transform);
            go.transform.parentTransform = null;
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
                c.destroyed = true;
            foreach (Transform child in go.transform.children)
                MarkDestroyed(child.gameObject);
        }

        // Frames

        /// <summary>One frame: Start where due, Update, coroutines, then the destroys of the frame.</summary>
        public static void Frame(float realStep = FrameTime)
        {
            Time.unscaledDeltaTime = realStep;
            Time.deltaTime = realStep * Time.timeScale;
            List<MonoBehaviour> all = AllBehaviours();
            foreach (MonoBehaviour m in all)
                StartIfDue(m);
            foreach (MonoBehaviour m in all)
            {
                if (!m.live || m.destroyed)
                    continue;
                StartIfDue(m);
                // Only Update is sent each frame. LateUpdate and FixedUpdate never reach a
                // behaviour in this stub, although Unity calls them.
                Send(m, "Update");
            }
            foreach (MonoBehaviour m in all)
            {
                foreach (Coroutine coroutine in m.coroutines.ToArray())
                {
                    coroutine.wait -= Time.deltaTime;
                    // A coroutine advances only while its behaviour is live, so setting enabled to
                    // false pauses it here. In Unity, a disabled behaviour's coroutines keep
                    // running; only deactivating the object or destroying it stops them.
                    if (m.live && coroutine.wait <= 0 && !Step(m, coroutine))
                        m.coroutines.Remove(coroutine);
                }
            }
            while (pendingDestroy.Count > 0)
            {
                Object[] due = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in due)
                    DestroyNow(obj);
            }
        }

        static void StartIfDue(MonoBehaviour m)
        {
            if (m.live && !m.started && !m.destroyed)
            {
                m.started = true;
                Send(m, "Start");
            }
        }

        /// <summary>Runs a coroutine to its next yield; false when it has ended.</summary>
        internal static bool Step(MonoBehaviour m, Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Report(e, m.GetType().Name + " coroutine");
                return false;
            }
            // Only WaitForSeconds delays the next step; any other yielded value resumes on the
            // next frame. In Unity, yielding a nested IEnumerator or Coroutine waits for it to
            // finish, and WaitUntil waits for its condition.
            coroutine.wait = coroutine.routine.Current is WaitForSeconds w ? w.seconds : 0;
            return true;
        }

        /// <summary>Lets frames of FrameTime run for the given seconds of game time, without sleeping.</summary>
        public static void Advance(float seconds)
        {
            for (float t = 0; t < seconds; t += FrameTime)
                Frame();
        }

        // Commands

        /// <summary>Reads commands from input, one at a time between frames running in real time, until quit or the end of input.</summary>
        public static int Run(TextReader input)
        {
            var commands = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                    commands.Add(line);
                commands.CompleteAdding();
            }) { IsBackground = true }.Start();

            Stopwatch clock = Stopwatch.StartNew();
            double last = 0, waitUntil = 0;
            while (true)
            {
                double now = clock.Elapsed.TotalSeconds;
                Frame((float)Math.Min(now - last, 1.0 / 3));
                last = now;
                if (clock.Elapsed.TotalSeconds >= waitUntil)
                {
                    if (commands.TryTake(out string line))
                    {
                        if (Console.IsInputRedirected && line.Trim().Length > 0)
                            Console.WriteLine("> " + line);
                        waitUntil = clock.Elapsed.TotalSeconds + Execute(line);
                        if (quitRequested)
                            return 0;
                    }
                    else if (commands.IsCompleted)
                    {
                        Quit();
                        return 0;
                    }
                }
                double rest = FrameTime - (clock.Elapsed.TotalSeconds - now);
                if (rest > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(rest));
            }
        }

        /// <summary>Carries out one command; returns the seconds to wait before the next.</summary>
        public static float Execute(string line)
        {
            List<string> words = Split(line);
            if (words.Count == 0)
                return 0;
            string command = words[0];
            if (!Arguments.TryGetValue(command, out int args) || words.Count != args + 1)
            {
                Console.WriteLine("Unknown command: " + line.Trim() + " (tap PATH, drag PATH TARGET, wait SECONDS, show, pause, resume, quit)");
                return 0;
            }
            switch (command)
            {
                case "tap":
                    GameObject target = FindPath(words[1]);
                    if (target != null)
                        Tap(target, words[1]);
                    break;
                case "drag":
                    GameObject from = FindPath(words[1]), to = from != null ? FindPath(words[2]) : null;
                    if (to != null)
                        Drag(from, to, words[1]);
                    break;
                case "wait":
                    if (float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0)
                        return seconds;
                    Console.WriteLine("Not a number of seconds: " + words[1]);
                    break;
                case "show":
                    Show();
                    break;
                case "pause":
                    Broadcast("OnApplicationFocus", false);
                    Broadcast("OnApplicationPause", true);
                    break;
                case "resume":
                    Broadcast("OnApplicationPause", false);
                    Broadcast("OnApplicationFocus", true);
                    break;
                case "quit":
                    Quit();
                    break;
            }
            return 0;
        }

        /// <summary>OnApplicationQuit to every live behaviour, then PlayerPrefs written.</summary>
        public static void Quit()
        {
            quitRequested = true;
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        static List<string> Split(string line)
        {
            var words = new List<string>();
            foreach (string part in System.Text.RegularExpressions.Regex.Split(line.Trim(), "(\"[^\"]*\"|\\S+)"))
            {
                if (part.Trim().Length > 0)
                    words.Add(part.Trim().Trim('"'));
            }
            return words;
        }

        /// <summary>Names from the scene root joined by '/'; a number is the child at that index.</summary>
        public static GameObject FindPath(string path)
        {
            string[] parts = path.Split('/');
            List<GameObject> candidates = SceneManager.active?.roots ?? new List<GameObject>();
            GameObject found = null;
            foreach (string part in parts)
            {
                found = int.TryParse(part, out int index)
                    ? (index >= 0 && index < candidates.Count ? candidates[index] : null)
                    : candidates.Find(go => go.name == part);
                if (found == null)
                {
                    Console.WriteLine("No object at " + path);
                    return null;
                }
                candidates = found.transform.children.Select(t => t.gameObject).ToList();
            }
            return found;
        }

        static void Tap(GameObject target, string path)
        {
            Button button = target.GetComponent<Button>();
            try
            {
                if (button != null && target.activeInHierarchy && button.enabled && button.interactable)
                {
                    button.onClick.Invoke();
                    return;
                }
                IPointerClickHandler handler = target.GetComponentInChildren<IPointerClickHandler>();
                if (handler == null)
                {
                    Console.WriteLine("Nothing to tap at " + path);
                    return;
                }
                handler.OnPointerClick(new PointerEventData { position = ((Component)handler).transform.position });
            }
            catch (Exception e)
            {
                Report(e is TargetInvocationException ? e.InnerException : e, "tap " + path);
            }
        }

        static void Drag(GameObject from, GameObject to, string path)
        {
            Component handler = from.GetComponentsInChildren<Component>().FirstOrDefault(c => c is IBeginDragHandler || c is IPointerDownHandler);
            if (handler == null)
            {
                Console.WriteLine("Nothing to drag at " + path);
                return;
            }
            var data = new PointerEventData { position = from.transform.position };
            try
            {
                (handler as IPointerDownHandler)?.OnPointerDown(data);
                (handler as IBeginDragHandler)?.OnBeginDrag(data);
                Frame();
                data.position = to.transform.position;
                (handler as IDragHandler)?.OnDrag(data);
                Frame();
                (handler as IEndDragHandler)?.OnEndDrag(data);
                (handler as IPointerUpHandler)?.OnPointerUp(data);
            }
            catch (Exception e)
            {
                Report(e, "drag " + path);
            }
        }

        /// <summary>Prints every active object that shows a text or a sprite or is a button, by path.</summary>
        public static void Show()
        {
            List<GameObject> roots = SceneManager.active?.roots ?? new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
                Show(root, Segment(root, roots));
        }

        static string Segment(GameObject go, List<GameObject> siblings)
            => siblings.Count(s => s.name == go.name) > 1 ? siblings.IndexOf(go).ToString() : go.name;

        static void Show(GameObject go, string path)
        {
            if (!go.activeInHierarchy)
                return;
            var shown = new List<string>();
            foreach (Component c in go.components)
            {
                if (c is TMPro.TextMeshProUGUI tmp && tmp.text.Length > 0)
                    shown.Add("\"" + tmp.text + "\"");
                if (c is Text text && text.text.Length > 0)
                    shown.Add("\"" + text.text + "\"");
                if (c is Image image && image.overrideSprite != null)
                    shown.Add("<" + image.overrideSprite.name + (image.fillAmount < 1 ? string.Format(CultureInfo.InvariantCulture, " {0:0%}", image.fillAmount) : "") + ">");
                if (c is Button button)
                    shown.Add(button.enabled && button.interactable ? "[button]" : "[button, off]");
            }
            if (shown.Count > 0)
                Console.WriteLine((path.Contains(' ') ? "\"" + path + "\"" : path) + "  " + string.Join(" ", shown));
            List<GameObject> children = go.transform.children.Select(t => t.gameObject).ToList();
            foreach (GameObject child in children)
                Show(child, path + "/" + Segment(child, children));
        }
    }
}
