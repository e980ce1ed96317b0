// Stand-in for the Unity engine's player loop and scene loading. Unity itself cannot run here: the
// host program hands this class its build settings (one builder per scene) and drives the frames on
// a simulated clock. Life-cycle messages are found by reflection, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static Action[] buildSettings = new Action[0];
        static int pendingScene = -1;
        static AsyncOperation pendingLoad;
        static GameObject guiOwner;
        internal static int activeScene, frame, defer;

        /// <summary>Labels drawn by OnGUI in the last frame, by the object that drew them.</summary>
        public static readonly Dictionary<GameObject, string> labels = new Dictionary<GameObject, string>();

        /// <summary>Every live object, in creation order.</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(o => o);

        /// <summary>Starts a fresh world with these scene builders as the build settings and loads scene 0.</summary>
        public static void Start(params Action[] scenes)
        {
            objects.ToList().ForEach(DestroyNow);
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            pendingLoad = null;
            pendingScene = -1;
            Time.Reset();
            buildSettings = scenes;
            Load(0);
        }

        /// <summary>Runs one frame of the given length in real seconds; the player's input, if any, comes after Start.</summary>
        public static void Frame(double seconds, Action input = null)
        {
            Time.Advance(seconds);
            frame++;
            foreach (MonoBehaviour b in Behaviours(b => !b.started))
            {
                if (!b || !b.enabledNow) continue;
                b.started = true;
                Call(b, "Start");
            }
            input?.Invoke();
            // FixedUpdate runs once per frame here whenever timeScale is above zero, whatever the
            // frame's length; Unity runs it zero or more times per frame on a fixed step.
            if (Time.timeScale > 0)
            {
                Send("FixedUpdate");
            }
            Send("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.owner) c.done = true;
                else if (!c.done && c.frame < frame && (c.realtime ? Time.real : Time.scaled) >= c.until) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            labels.Clear();
            // OnGUI is called once per frame here, while Unity calls it several times per frame,
            // once for each GUI event such as layout and repaint.
            foreach (MonoBehaviour b in Behaviours(b => b.started))
            {
                guiOwner = b.gameObject;
                Call(b, "OnGUI");
            }
            EndOfFrame();
        }

        internal static void Label(string text) => labels[guiOwner] = text;

        static void EndOfFrame()
        {
            // Async loads follow a fixed schedule here. Counting the frame of the call as the
            // first, progress reads 0.3, 0.6 and 0.9 after the first three frames, and the scene
            // switches at the end of the fourth. In Unity, progress follows the actual loading.
            if (pendingLoad != null)
            {
                if (pendingLoad.progress >= 0.9f)
                {
                    pendingLoad.progress = 1;
                    pendingLoad.isDone = true;
                    pendingScene = pendingLoad.scene;
                    pendingLoad = null;
                }
                else pendingLoad.progress = Math.Min(0.9f, pendingLoad.progress + 0.3f);
            }
            FlushDestroyed();
            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                Load(scene);
                FlushDestroyed();
            }
        }

        static void Load(int scene)
        {
            objects.Where(o => !o.persistent && ReferenceEquals(o.transform.parent, null)).ToList().ForEach(DestroyNow);
            objects.RemoveAll(o => o.destroyed);
            activeScene = scene;
            defer++;
            try { buildSettings[scene](); }
            finally { defer--; }
            objects.Where(o => ReferenceEquals(o.transform.parent, null)).ToList().ForEach(Wake);
        }

        internal static int SceneCount => buildSettings.Length;

        internal static void LoadScene(int scene) => pendingScene = scene;

        internal static AsyncOperation LoadSceneAsync(int scene) => pendingLoad = new AsyncOperation { scene = scene };

        internal static void Register(GameObject o) => objects.Add(o);

        internal static void Destroy(Object o)
        {
            if (o) toDestroy.Add(o);
        }

        static void FlushDestroyed()
        {
            foreach (Object o in toDestroy.ToArray())
            {
                if (o is GameObject g) DestroyNow(g);
                else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            toDestroy.Clear();
            objects.RemoveAll(o => o.destroyed);
        }

        static void DestroyNow(GameObject o)
        {
            o.destroyed = true;
            o.components.OfType<MonoBehaviour>().Where(b => b.awake).ToList().ForEach(b => Call(b, "OnDestroy"));
            o.components.ForEach(c => c.destroyed = true);
            o.transform.children.ToList().ForEach(c => DestroyNow(c.gameObject));
        }

        /// <summary>Awake (once) and OnEnable for every script that has just become active under this object.</summary>
        internal static void Wake(GameObject o)
        {
            if (!o.activeInHierarchy) return;
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray()) Wake(b);
            foreach (Transform child in o.transform.children.ToArray()) Wake(child.gameObject);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b || b.enabledNow || !b.gameObject.activeInHierarchy) return;
            if (!b.awake)
            {
                b.awake = true;
                Call(b, "Awake");
            }
            if (!b.gameObject.activeInHierarchy) return;
            b.enabledNow = true;
            Call(b, "OnEnable");
        }

        /// <summary>Scripts under an object that went inactive are disabled and their coroutines stop.</summary>
        internal static void Deactivated()
        {
            // Deactivation only clears the enabled flag and sends no OnDisable, whereas Unity
            // sends OnDisable to each enabled script that goes inactive.
            foreach (GameObject o in objects.Where(o => !o.activeInHierarchy))
            {
                o.components.OfType<MonoBehaviour>().ToList().ForEach(b => b.enabledNow = false);
            }
            coroutines.Where(c => !c.owner.gameObject.activeInHierarchy).ToList().ForEach(c => c.done = true);
        }

        static MonoBehaviour[] Behaviours(Func<MonoBehaviour, bool> filter) =>
            objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(b => b.enabledNow && filter(b)).ToArray();

        static void Send(string message)
        {
            foreach (MonoBehaviour b in Behaviours(b => b.started))
            {
                if (b && b.gameObject.activeInHierarchy) Call(b, message);
            }
        }

        internal static void Call(MonoBehaviour b, string message, params object[] args)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                method = methods[(type, message)] = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
            }
            // An exception from a script is rethrown to the host and ends the frame there; Unity
            // logs it and carries on with the other scripts.
            try { method?.Invoke(b, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                c.done = true;
                return;
            }
            c.frame = frame;
            c.realtime = c.routine.Current is WaitForSecondsRealtime;
            // Any other yielded value, a nested coroutine or an AsyncOperation included, resumes
            // on the next frame here; Unity waits for those to finish.
            c.until = c.routine.Current switch
            {
                WaitForSeconds w => Time.scaled + w.seconds,
                WaitForSecondsRealtime r => Time.real + r.seconds,
                _ => double.MinValue
            };
        }
    }
}
