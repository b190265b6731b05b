// Stand-in for what the Unity engine does around the game's scripts: the frame (Time, Start, Update,
// coroutines, LateUpdate, destruction at the end of the frame), the messages found by name, Instantiate's
// cloning, the serializer's never-null fields and the scenes, which the start or a test registers by name
// as builders instead of scene files. Engine is this stand-in's own entry point: it has no Unity twin.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Game time of one frame, fixed so that runs repeat.</summary>
        public static float FrameStep = 1f / 30;

        /// <summary>What the player would see of the stand-ins: ads, pages opened, platform lists.</summary>
        public static readonly List<string> Shown = new List<string>();

        /// <summary>Every Debug line, exceptions included.</summary>
        public static readonly List<string> Logged = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> destroying = new List<(Object, float)>();
        internal static readonly List<Action> endOfFrame = new List<Action>();
        internal static readonly List<Scene.Data> scenes = new List<Scene.Data>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static Scene.Data activeScene = new Scene.Data("Untitled");
        internal static Scene.Data building;
        internal static readonly Scene.Data dontDestroy = new Scene.Data("DontDestroyOnLoad");
        internal static int frameCount;

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        static Engine()
        {
            scenes.Add(activeScene);
        }

        /// <summary>The scene of that name is built by calling build, in place of a scene file.</summary>
        public static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
        }

        /// <summary>
        /// Turns a built object into a prefab asset: out of the scene, sent no messages, active for its
        /// clones. Build it inactive so that it gets no Awake.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.isAsset = true;
                objects.Remove(t.gameObject);
            }
            go.m_Active = true;
            return go;
        }

        /// <summary>Runs frames for that much game time (at least one frame).</summary>
        public static void Run(float seconds)
        {
            var end = Time.unscaledTime + seconds - FrameStep / 2;
            do Frame(); while (Time.unscaledTime < end);
        }

        public static void Frame()
        {
            frameCount++;
            Time.unscaledTime += FrameStep;
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;

            List<MonoBehaviour> unstarted;
            while ((unstarted = Live().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (var b in unstarted.Where(b => !b.started && b.isActiveAndEnabled))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (var b in Live().Where(b => b.started)) Send(b, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (!c.done && c.owner && c.owner.gameObject.activeInHierarchy && c.Ready) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var b in Live().Where(b => b.started)) Send(b, "LateUpdate");

            foreach (var d in destroying.Where(d => d.time <= Time.time).ToList())
            {
                destroying.Remove(d);
                DestroyNow(d.obj);
            }
            var ops = endOfFrame.ToList();
            endOfFrame.Clear();
            ops.ForEach(op => op());
        }

        /// <summary>Destroys everything, scenes and kept objects too, and sets the clock back to 0.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            destroying.Clear();
            endOfFrame.Clear();
            scenes.Clear();
            activeScene = new Scene.Data("Untitled");
            scenes.Add(activeScene);
            Time.time = Time.unscaledTime = Time.deltaTime = 0;
            Time.timeScale = 1;
            frameCount = 0;
            Shown.Clear();
            Logged.Clear();
        }

        static IEnumerable<MonoBehaviour> Live() =>
            objects.ToList().Where(o => o.activeInHierarchy).SelectMany(o => o.components.ToList())
                .OfType<MonoBehaviour>().Where(b => b && b.isActiveAndEnabled);

        /// <summary>Calls the message on the most derived class that declares it; an exception is logged.</summary>
        internal static void Send(Component c, string message)
        {
            var type = c.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == 0);
                }
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                // A message whose method returns IEnumerator, such as a coroutine Start, only has
                // its iterator created here and none of its body runs, while Unity runs such a
                // message as a coroutine.
                method.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Step(Coroutine c)
        {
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
                Debug.LogException(e);
                return;
            }
            c.frame = frameCount + 1;
            // Only WaitForSeconds and AsyncOperation hold the routine back here; any other yielded
            // value, a Coroutine or an IEnumerator included, resumes it next frame, while Unity
            // waits for a nested routine to finish.
            c.until = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            c.operation = c.routine.Current as AsyncOperation;
        }

        /// <summary>Sends Awake, OnEnable and OnDisable where the active and enabled state has changed.</summary>
        internal static void Refresh(GameObject go)
        {
            // While a scene is built its objects wait, as if deserialized, and wake together afterwards.
            if (go.destroyed || go.isAsset || building != null) return;
            var active = go.activeInHierarchy;
            if (!active) coroutines.Where(c => c.owner && c.owner.gameObject == go).ToList().ForEach(c => c.done = true);
            foreach (var b in go.components.ToList().OfType<Behaviour>())
            {
                if (active && !b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                if (active && b.enabled && !b.onEnableCalled && !b.destroyed)
                {
                    b.onEnableCalled = true;
                    Send(b, "OnEnable");
                }
                else if ((!active || !b.enabled) && b.onEnableCalled)
                {
                    b.onEnableCalled = false;
                    Send(b, "OnDisable");
                }
            }
            foreach (var child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyNow(c);
                go.destroyed = true;
                go.transform.m_Parent?.children.Remove(go.transform);
                objects.Remove(go);
                return;
            }
            if (obj is Behaviour b)
            {
                if (b.onEnableCalled)
                {
                    b.onEnableCalled = false;
                    Send(b, "OnDisable");
                }
                if (b.awoken) Send(b, "OnDestroy");
                (b as MonoBehaviour)?.StopAllCoroutines();
            }
            obj.destroyed = true;
            if (obj is Component component && !(obj is Transform)) component.gameObject.components.Remove(component);
        }

        internal static void LoadNow(string name, bool single)
        {
            if (!builders.TryGetValue(name, out var build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been registered.");
                return;
            }
            if (single)
            {
                foreach (var go in objects.Where(o => o.transform.parent == null && o.scene != dontDestroy).ToList()) DestroyNow(go);
                scenes.Clear();
            }
            var scene = new Scene.Data(name);
            scenes.Add(scene);
            if (single) activeScene = scene;
            building = scene;
            try
            {
                build();
            }
            finally
            {
                building = null;
            }
            foreach (var go in objects.Where(o => o.transform.parent == null && o.scene == scene).ToList()) Refresh(go);
        }

        internal static void UnloadNow(string name)
        {
            var scene = scenes.FirstOrDefault(s => s.name == name);
            if (scene == null) return;
            foreach (var go in objects.Where(o => o.transform.parent == null && o.scene == scene).ToList()) DestroyNow(go);
            scenes.Remove(scene);
            // Even the last loaded scene is unloaded here, which Unity refuses to do; the active
            // scene then falls to another loaded scene, if any is left.
            if (activeScene == scene) activeScene = scenes.FirstOrDefault() ?? new Scene.Data("Untitled");
        }
    }

    /// <summary>Instantiate's copy of a tree and the serializer's filling of fields.</summary>
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static T Clone<T>(T original, Transform parent, Action<Transform> place) where T : Object
        {
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (T) RuntimeHelpers.GetUninitializedObject(original.GetType());
                CopyFields(original, copy, new Dictionary<object, object>(), 0);
                copy.m_Name = original.name + "(Clone)";
                return copy;
            }
            var source = original as GameObject ?? ((Component) (Object) original).gameObject;
            var map = new Dictionary<object, object>();
            var root = CloneTree(source, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            }
            root.name = source.name + "(Clone)";
            root.m_Scene = parent != null ? parent.gameObject.scene : Engine.activeScene;
            root.transform.m_Parent = parent;
            parent?.children.Add(root.transform);
            place?.Invoke(root.transform);
            root.m_Active = source.m_Active;
            Engine.Refresh(root);
            return (T) map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) {tag = source.tag, m_Active = false};
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Skip(1))
            {
                var copy = (Component) Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.m_Active = child.gameObject.m_Active;
                childCopy.transform.m_Parent = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            go.m_Active = source.m_Active;
            return go;
        }

        static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsLiteral &&
                        !f.IsDefined(typeof(NonSerializedAttribute)) && IsSerializable(f.FieldType)) yield return f;
                }
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
            return IsElement(t);
        }

        /// <summary>
        /// Any struct counts as serializable here, while Unity serializes only its own built-in
        /// value types and structs marked [Serializable].
        /// </summary>
        static bool IsElement(Type t) =>
            t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
            typeof(Events.UnityEventBase).IsAssignableFrom(t) ||
            (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t));

        static object Create(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Unity's serializer leaves no serialized string, array, list, event or plain class null.</summary>
        public static void FillDefaults(object target, int depth)
        {
            foreach (var f in Serialized(target.GetType()))
            {
                if (f.GetValue(target) != null || f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                if (f.FieldType == typeof(string)) f.SetValue(target, "");
                else if (f.FieldType.IsArray) f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (depth < 7)
                {
                    var value = Create(f.FieldType);
                    if (!typeof(IList).IsAssignableFrom(f.FieldType)) FillDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (var f in Serialized(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return v;
                case Events.UnityEventBase e:
                    var events = (Events.UnityEventBase) Activator.CreateInstance(e.GetType());
                    events.calls.AddRange(e.calls.Select(d =>
                        d.Target != null && map.TryGetValue(d.Target, out var target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d));
                    return events;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (var i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return array;
                case IList list:
                    var copy = (IList) Activator.CreateInstance(v.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map, depth));
                    return copy;
            }
            // Plain classes are copied only to seven levels of nesting here, and deeper ones are
            // shared by reference, while Unity's serializer goes to ten levels.
            if (v.GetType().IsValueType || depth >= 7) return v;
            var clone = RuntimeHelpers.GetUninitializedObject(v.GetType());
            CopyFields(v, clone, map, depth + 1);
            return clone;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal int frame;
        internal float until;
        internal AsyncOperation operation;

        internal bool Ready => Engine.frameCount >= frame && Time.time >= until && (operation == null || operation.isDone);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal class Data
        {
            public readonly string name;

            public Data(string name)
            {
                this.name = name;
            }
        }

        internal Data data;

        public string name => data?.name;
        public bool isLoaded => data != null && Engine.scenes.Contains(data);
    }

    /// <summary>Scenes come from the builders registered with Engine.RegisterScene.</summary>
    public static class SceneManager
    {
        /// <summary>Replaces every scene at the end of the frame; DontDestroyOnLoad objects stay.</summary>
        public static void LoadScene(string name)
        {
            Engine.endOfFrame.Add(() => Engine.LoadNow(name, true));
        }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            // The whole load runs at the end of this frame, and isDone turns true along with it;
            // this operation has no progress or allowSceneActivation, unlike Unity's, which can
            // load over several frames.
            Engine.endOfFrame.Add(() =>
            {
                Engine.LoadNow(name, mode == LoadSceneMode.Single);
                op.isDone = true;
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.endOfFrame.Add(() =>
            {
                Engine.UnloadNow(name);
                op.isDone = true;
            });
            return op;
        }

        public static Scene GetSceneByName(string name) => new Scene {data = Engine.scenes.FirstOrDefault(s => s.name == name)};

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Engine.activeScene = scene.data;
            return true;
        }
    }
}
