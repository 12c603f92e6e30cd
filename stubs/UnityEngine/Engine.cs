// Stands in for the Unity engine's player loop: the scene's objects, their messages, coroutines, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> unstarted = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> delayed = new List<KeyValuePair<Object, float>>();
        static readonly List<Object> pending = new List<Object>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static int activeScene = -1;
        internal static int pendingLoad = -1;
        static bool building;
        static float accumulator;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> Objects()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                if (!objects[i].destroyed)
                {
                    yield return objects[i];
                }
            }
        }

        internal static IEnumerable<T> FindAll<T>() where T : Object
        {
            foreach (var go in Objects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T self)
                {
                    yield return self;
                }
                foreach (var c in go.components.ToArray())
                {
                    if (c is T t && !c.destroyed)
                    {
                        yield return t;
                    }
                }
            }
        }

        internal static int RootIndex(Transform t)
        {
            int index = 0;
            foreach (var go in Objects())
            {
                if (go.transform == t)
                {
                    return index;
                }
                if (go.transform.parent == null)
                {
                    index++;
                }
            }
            return -1;
        }

        internal static void Added(Component component)
        {
            if (component is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                unstarted.Add(mb);
                Refresh(mb);
            }
        }

        // Brings a behaviour's messages in line with its state: Awake the first time it is active,
        // OnEnable and OnDisable as it is switched, coroutines stopped when its object goes inactive.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (building || mb.destroyed)
            {
                return;
            }
            var go = mb.gameObject;
            if (go.activeInHierarchy)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                if (mb.enabled && !mb.onEnabled && go.activeInHierarchy && !mb.destroyed)
                {
                    mb.onEnabled = true;
                    Call(mb, "OnEnable");
                }
                else if (!mb.enabled && mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Call(mb, "OnDisable");
                }
            }
            else
            {
                if (mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Call(mb, "OnDisable");
                }
                StopCoroutines(mb, null);
            }
        }

        internal static void RefreshTree(GameObject root)
        {
            if (building)
            {
                return;
            }
            foreach (var go in Subtree(root))
            {
                foreach (var c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        Refresh(mb);
                    }
                }
            }
        }

        static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
            {
                foreach (var child in list[i].transform.children)
                {
                    list.Add(child.gameObject);
                }
            }
            return list;
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            if (!messages.TryGetValue(type, out var table))
            {
                messages[type] = table = new Dictionary<string, MethodInfo>();
            }
            if (!table.TryGetValue(name, out var method))
            {
                for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                table[name] = method;
            }
            return method;
        }

        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            var method = FindMessage(mb.GetType(), name);
            if (method == null)
            {
                return false;
            }
            try
            {
                var result = method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown by a message is added to Host.Errors and written to standard
                // error, and the loop carries on, where Unity only logs it to the console.
                Report(e.InnerException);
            }
            return true;
        }

        internal static void Report(Exception e)
        {
            Host.Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static void Begin(Coroutine coroutine)
        {
            coroutines.Add(coroutine);
            Advance(coroutine);
        }

        static void Advance(Coroutine c)
        {
            c.waitingOn = null;
            c.resumeTime = float.NegativeInfinity;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Report(e);
                return;
            }
            c.resumeFrame = Time.frameCount + 1;
            // Any other yielded value, null included, resumes the coroutine after the next frame's
            // Update; Unity resumes a WaitForFixedUpdate after the fixed step and a
            // WaitForEndOfFrame at the end of the frame.
            switch (c.routine.Current)
            {
                case WaitForSeconds wait:
                    c.resumeTime = Time.time + wait.seconds;
                    break;
                case Coroutine other:
                    c.waitingOn = other;
                    break;
                case IEnumerator nested:
                    c.waitingOn = c.owner.StartCoroutine(nested);
                    break;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines)
            {
                if (c.owner == (object)owner && (routine == null || c.routine == routine))
                {
                    c.done = true;
                }
            }
        }

        static void TickCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner.destroyed)
                {
                    c.done = true;
                    continue;
                }
                bool ready = c.waitingOn != null ? c.waitingOn.done : Time.frameCount >= c.resumeFrame && Time.time >= c.resumeTime;
                if (ready)
                {
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0)
            {
                delayed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            }
            else
            {
                pending.Add(obj);
            }
        }

        static void ProcessDestroys()
        {
            for (int i = delayed.Count - 1; i >= 0; i--)
            {
                if (Time.time >= delayed[i].Value)
                {
                    pending.Add(delayed[i].Key);
                    delayed.RemoveAt(i);
                }
            }
            while (pending.Count > 0)
            {
                var obj = pending[0];
                pending.RemoveAt(0);
                DestroyNow(obj);
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            unstarted.RemoveAll(b => b.destroyed);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            var scripts = new List<MonoBehaviour>();
            if (obj is GameObject go)
            {
                var tree = Subtree(go);
                foreach (var item in tree)
                {
                    foreach (var c in item.components)
                    {
                        if (c is MonoBehaviour mb)
                        {
                            scripts.Add(mb);
                        }
                    }
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is MonoBehaviour mb)
            {
                scripts.Add(mb);
            }
            else if (obj is Transform)
            {
                // Destroying a Transform does nothing here, without the error Unity logs for it.
                return;
            }
            foreach (var mb in scripts)
            {
                if (mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Call(mb, "OnDisable");
                }
                StopCoroutines(mb, null);
            }
            foreach (var mb in scripts)
            {
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
            }
            if (obj is GameObject destroyedGo)
            {
                foreach (var item in Subtree(destroyedGo))
                {
                    item.destroyed = true;
                    foreach (var c in item.components)
                    {
                        c.destroyed = true;
                    }
                }
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        static void RunStarts()
        {
            foreach (var mb in unstarted.ToArray())
            {
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    unstarted.Remove(mb);
                    Call(mb, "Start");
                }
            }
        }

        static void Broadcast(string name)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.started && mb.isActiveAndEnabled)
                {
                    Call(mb, name);
                }
            }
        }

        internal static void Frame()
        {
            // Every frame advances time by exactly 1/60 s times timeScale, whatever the real time
            // taken; in Unity the step is the measured frame time.
            float frame = 1f / 60f;
            Time.frameCount++;
            Time.time += frame * Time.timeScale;
            RunStarts();
            accumulator += frame * Time.timeScale;
            // At most 50 fixed steps run in a frame, and below any leftover beyond one fixed step
            // is dropped; Unity instead caps a frame's time with Time.maximumDeltaTime.
            for (int steps = 0; accumulator >= Time.fixedDeltaTime && steps < 50; steps++)
            {
                accumulator -= Time.fixedDeltaTime;
                RunStarts();
                Time.inFixedStep = true;
                try
                {
                    Broadcast("FixedUpdate");
                    Physics2D.Step(Time.fixedDeltaTime);
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
            accumulator = Math.Min(accumulator, Time.fixedDeltaTime);
            RunStarts();
            Broadcast("Update");
            TickCoroutines();
            Broadcast("LateUpdate");
            ProcessDestroys();
            Input.EndFrame();
            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                Load(index);
            }
        }

        static void Unload()
        {
            foreach (var go in new List<GameObject>(Objects()))
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            unstarted.Clear();
            coroutines.Clear();
            delayed.Clear();
            pending.Clear();
        }

        static void Load(int index)
        {
            Unload();
            activeScene = index;
            building = true;
            try
            {
                scenes[index].Value();
            }
            catch (Exception e)
            {
                // If the scene's builder throws, the error is reported and the objects built
                // before it stay in the scene and are then refreshed like any others.
                Report(e);
            }
            finally
            {
                building = false;
            }
            foreach (var go in new List<GameObject>(Objects()))
            {
                foreach (var c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        Refresh(mb);
                    }
                }
            }
        }

        internal static void Reset()
        {
            Unload();
            activeScene = -1;
            pendingLoad = -1;
            accumulator = 0;
            Time.Reset();
            Input.Reset();
            Physics2D.ResetState();
            Host.Errors.Clear();
        }
    }

    /// <summary>The engine's own controls, for the example and the tests.</summary>
    public static class Host
    {
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Registers a scene; registration order is the build order.</summary>
        public static void AddScene(string name, Action build)
        {
            int index = Engine.scenes.FindIndex(s => s.Key == name);
            var entry = new KeyValuePair<string, Action>(name, build);
            // A name already registered keeps its place in the build order and gets the new
            // builder.
            if (index >= 0)
            {
                Engine.scenes[index] = entry;
            }
            else
            {
                Engine.scenes.Add(entry);
            }
        }

        /// <summary>Runs frames of 1/60 s each.</summary>
        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Frame();
            }
        }

        public static void Hold(KeyCode key)
        {
            Input.held.Add(key);
        }

        public static void Release(KeyCode key)
        {
            Input.held.Remove(key);
        }

        /// <summary>Sets a serialized field by name, as a scene file would.</summary>
        public static void Set(Object target, string field, object value)
        {
            Serialization.SetField(target, field, value);
        }

        /// <summary>Ends the loaded scene and the stand-in's own state (time, keys, pending loads, errors).</summary>
        public static void Reset()
        {
            Engine.Reset();
        }
    }
}
