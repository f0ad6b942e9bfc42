// The host's part of the Unity stand-in: the frame loop that calls the scripts' messages as the engine would
// (Awake, OnEnable, Start, FixedUpdate + 2D physics, Update, coroutines, Invoke, LateUpdate, end of frame, destroys, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Component> pendingStart = new List<Component>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>> invokes = new List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>>();
        private static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
        private static float fixedAccumulator;

        /// <summary>True once Application.Quit was called; Run stops then.</summary>
        public static bool QuitRequested { get; internal set; }

        internal static List<GameObject> Objects { get { return objects.Where(o => !o.destroyed).ToList(); } }

        /// <summary>Advances one frame of the given length in seconds.</summary>
        public static void Step(float seconds)
        {
            Time.BeginFrame(seconds);
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                RunStarts();
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            RunStarts();
            Broadcast("Update");
            RunInvokes();
            ResumeCoroutines(false);
            Broadcast("LateUpdate");
            ResumeCoroutines(true);
            EndFrame();
            Input.EndFrame();
        }

        /// <summary>Advances frames of 1/60 s for the given time, or until Application.Quit.</summary>
        public static void Run(float seconds)
        {
            // Each frame passes exactly 1/60 s to Step, whereas in Unity frame length follows the
            // real frame rate; 0.5 s gives 30 frames, and 0 still gives one.
            int frames = Math.Max(1, (int)Math.Round(seconds * 60f));
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Step(1f / 60f);
            }
        }

        /// <summary>Marks an object as a prefab asset: outside the scene, never updated or found, cloned by Instantiate.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            objects.Remove(go);
            return go;
        }

        /// <summary>Destroys every object and resets time, input and scenes.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            pendingStart.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            fixedAccumulator = 0f;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            Screen.SetSize(1920, 1080);
            SceneManagement.SceneManager.Reset();
        }

        internal static void Register(GameObject root)
        {
            foreach (GameObject go in Hierarchy(root))
            {
                objects.Add(go);
            }
            foreach (Component c in ActiveComponents(root))
            {
                Wake(c);
            }
        }

        private static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
            {
                foreach (GameObject go in Hierarchy(child.gameObject))
                {
                    yield return go;
                }
            }
        }

        internal static List<Component> ActiveComponents(GameObject root)
        {
            return Hierarchy(root).Where(go => go.activeInHierarchy).SelectMany(go => go.components).Where(c => !c.destroyed).ToList();
        }

        internal static void ApplyActivation(GameObject root, List<Component> wasActive)
        {
            List<Component> nowActive = ActiveComponents(root);
            foreach (Component c in wasActive.Except(nowActive))
            {
                if (IsEnabled(c))
                {
                    Call(c, "OnDisable", null);
                }
                StopCoroutines(c);
            }
            foreach (Component c in nowActive.Except(wasActive))
            {
                Wake(c);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.activeInHierarchy && objects.Contains(c.gameObject))
            {
                Wake(c);
            }
        }

        private static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake", null);
            }
            if (!c.destroyed && IsEnabled(c) && c.gameObject.activeInHierarchy)
            {
                Call(c, "OnEnable", null);
                QueueStart(c);
            }
        }

        internal static void QueueStart(Component c)
        {
            if (!c.started && !pendingStart.Contains(c))
            {
                pendingStart.Add(c);
            }
        }

        private static bool IsEnabled(Component c)
        {
            Behaviour b = c as Behaviour;
            return b == null || b.enabled;
        }

        private static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                List<Component> batch = pendingStart.ToList();
                pendingStart.Clear();
                foreach (Component c in batch)
                {
                    if (c.started || c.destroyed)
                    {
                        continue;
                    }
                    if (!IsEnabled(c) || !c.gameObject.activeInHierarchy || PendingDestroy(c))
                    {
                        continue;
                    }
                    c.started = true;
                    object result = Call(c, "Start", null);
                    if (result is IEnumerator && c is MonoBehaviour)
                    {
                        StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
                    }
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && c.started && IsEnabled(c) && go.activeInHierarchy)
                    {
                        Call(c, message, null);
                    }
                }
            }
        }

        /// <summary>Calls a message method (any visibility, declared on the type or a base) with 0 or 1 argument.</summary>
        internal static object Call(Component c, string method, object arg)
        {
            MethodInfo m = Find(c.GetType(), method);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static MethodInfo Find(Type type, string method)
        {
            string key = type.FullName + ":" + method;
            MethodInfo[] cached;
            if (!methodCache.TryGetValue(key, out cached))
            {
                MethodInfo found = null;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    // Any method of that name with at most one parameter matches, so an Update
                    // declared with a parameter is still called here, where Unity rejects
                    // parameters on Update with a script error.
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(mi => mi.Name == method && mi.GetParameters().Length <= 1 && !mi.IsAbstract);
                }
                cached = new[] { found };
                methodCache[key] = cached;
            }
            return cached[0];
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            Coroutine co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co != null)
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (Coroutine co in coroutines.Where(co => co.owner == owner).ToList())
            {
                StopCoroutine(co);
            }
        }

        private static void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            co.startTime = Time.time;
            co.startRealtime = Time.realtimeSinceStartup;
            try
            {
                if (!co.routine.MoveNext())
                {
                    StopCoroutine(co);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                StopCoroutine(co);
                return;
            }
            co.waitingFor = co.routine.Current;
            if (co.waitingFor is IEnumerator && !(co.waitingFor is CustomYieldInstruction))
            {
                co.waitingFor = StartCoroutine(co.owner, (IEnumerator)co.waitingFor);
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    Advance(co);
                }
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitingFor;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || co.lastFrame == Time.frameCount)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time - co.startTime >= ((WaitForSeconds)w).seconds - 1e-5f;
            }
            if (w is WaitForSecondsRealtime)
            {
                return Time.realtimeSinceStartup - co.startRealtime >= ((WaitForSecondsRealtime)w).waitTime - 1e-5f;
            }
            if (w is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)w).keepWaiting;
            }
            if (w is AsyncOperation)
            {
                return ((AsyncOperation)w).isDone;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w).done;
            }
            return true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>(Time.time + delay, new KeyValuePair<MonoBehaviour, string>(owner, method)));
        }

        private static void RunInvokes()
        {
            foreach (var invoke in invokes.ToList())
            {
                if (invoke.Key <= Time.time + 1e-5f)
                {
                    invokes.Remove(invoke);
                    MonoBehaviour owner = invoke.Value.Key;
                    if (!owner.destroyed && owner.gameObject.activeInHierarchy)
                    {
                        Call(owner, invoke.Value.Value, null);
                    }
                }
            }
        }

        /// <summary>An object destroyed before its first frame gets no Start.</summary>
        private static bool PendingDestroy(Component c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                if (destroyQueue.Contains(t.gameObject))
                {
                    return true;
                }
            }
            return destroyQueue.Contains(c);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        private static void EndFrame()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> batch = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
            SceneManagement.SceneManager.EndFrame();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = obj as Component;
                if (c != null && !(c is Transform))
                {
                    DestroyComponent(c, c.gameObject.activeInHierarchy);
                    c.gameObject.components.Remove(c);
                }
                else
                {
                    obj.destroyed = true;
                }
                return;
            }
            List<GameObject> all = Hierarchy(go).ToList();
            Dictionary<GameObject, bool> active = all.ToDictionary(g => g, g => g.activeInHierarchy);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToList())
                {
                    DestroyComponent(c, active[g]);
                }
            }
            go.transform.Detach();
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                objects.Remove(g);
            }
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed)
            {
                return;
            }
            if (active && IsEnabled(c) && c.awoken)
            {
                Call(c, "OnDisable", null);
            }
            if (c.awoken)
            {
                Call(c, "OnDestroy", null);
            }
            StopCoroutines(c);
            pendingStart.Remove(c);
            c.destroyed = true;
        }

        internal static void UnloadScene()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad && !o.destroyed).ToList())
            {
                DestroyNow(go);
            }
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.SendMessageInternal(message, arg);
            }
        }
    }
}
