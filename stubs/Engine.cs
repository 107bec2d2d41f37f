// Stand-in for the Unity player loop. Engine does what the Unity runtime does around the scripts
// (lifecycle messages by reflection, coroutines, deferred destroys, Instantiate, scene loading, input
// of the current frame), and is the host API that the example and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        sealed class Scene
        {
            public string name;
            public int index;
            public Action build;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly List<Scene> scenes = new List<Scene>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static List<GameObject> loadingObjects;
        static string pendingScene;
        static bool inEndOfFrame;
        static bool quitCancelled;

        static readonly HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>();
        static readonly HashSet<string> queuedButtons = new HashSet<string>();
        static readonly HashSet<int> queuedMouseUps = new HashSet<int>();
        static readonly List<Action> queuedEvents = new List<Action>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<string> buttonsDown = new HashSet<string>();
        internal static readonly HashSet<int> mouseUps = new HashSet<int>();

        /// <summary>Fixed frame time in seconds.</summary>
        public const float DeltaTime = 0.05f;
        /// <summary>
        /// Frame counts RunFrame calls, and each frame stands for exactly DeltaTime, 0.05 s, so 20
        /// frames make one second, while Unity's frame time follows real time.
        /// </summary>
        public static int Frame { get; private set; }
        public static string LoadedScene { get; private set; }
        public static bool QuitRequested { get; private set; }
        /// <summary>Where the scripts' Application.persistentDataPath points.</summary>
        public static string PersistentDataPath = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Herbalist");
        /// <summary>The object under the pointer (EventSystem and mouse messages).</summary>
        public static GameObject PointerTarget;
        public static Vector3 MousePosition;
        /// <summary>Receives log lines, URLs and sounds as they happen.</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Errors and exceptions logged since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static void RegisterScene(string name, int index, Action build)
        {
            scenes.Add(new Scene { name = name, index = index, build = build });
        }

        /// <summary>Loads a registered scene at once (the player's first scene).</summary>
        public static void LoadScene(string name) { DoLoad(scenes.First(s => s.name == name)); }

        public static void PressKey(KeyCode key)
        {
            queuedKeys.Add(key);
            // Only Return raises the Submit button here, whereas Unity's input settings can bind
            // more keys to it.
            if (key == KeyCode.Return) { queuedButtons.Add("Submit"); }
        }

        public static void ReleaseMouse(int button) { queuedMouseUps.Add(button); }

        /// <summary>Runs an action in the next frame's input phase (mouse and pointer messages).</summary>
        public static void PostEvent(Action action) { queuedEvents.Add(action); }

        /// <summary>Sends a message to every enabled script of an object, as Unity sends mouse messages.</summary>
        public static void SendMouseMessage(GameObject target, string message)
        {
            if (target == null || !target.activeInHierarchy) { return; }
            foreach (Component component in target.components.ToArray())
            {
                if (component.enabledNow && component is MonoBehaviour) { Send(component, message); }
            }
        }

        /// <summary>Closes the window: OnApplicationQuit, then quits unless a script cancelled.</summary>
        public static void Quit()
        {
            quitCancelled = false;
            foreach (Component component in ActiveScripts()) { Send(component, "OnApplicationQuit"); }
            if (!quitCancelled) { QuitRequested = true; }
        }

        internal static void CancelQuit() { quitCancelled = true; }

        /// <summary>Live scene objects (not prefab assets), in creation order.</summary>
        public static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed && !g.IsAsset).ToList(); }

        /// <summary>Makes an object a prefab asset: outside the scene, no messages, never found.</summary>
        public static GameObject MakeAsset(GameObject go)
        {
            go.isAsset = true;
            Refresh(go);
            return go;
        }

        public static void RunFrame()
        {
            Frame++;
            Move(queuedKeys, keysDown);
            Move(queuedButtons, buttonsDown);
            Move(queuedMouseUps, mouseUps);
            Action[] events = queuedEvents.ToArray();
            queuedEvents.Clear();

            foreach (Component component in ActiveScripts().Where(c => !c.started))
            {
                if (component.enabledNow && !component.started)
                {
                    component.started = true;
                    Send(component, "Start");
                }
            }
            foreach (Action action in events) { Guard(action); }
            foreach (Component component in ActiveScripts().Where(c => c.started)) { if (component.enabledNow) { Send(component, "Update"); } }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if ((co.wait == Coroutine.Wait.NextFrame && co.resumeFrame <= Frame) ||
                    (co.wait == Coroutine.Wait.Operation && co.operation.isDone))
                {
                    Step(co);
                }
            }
            foreach (Component component in ActiveScripts().Where(c => c.started)) { if (component.enabledNow) { Send(component, "LateUpdate"); } }
            inEndOfFrame = true;
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.wait == Coroutine.Wait.EndOfFrame && co.resumeFrame <= Frame) { Step(co); }
            }
            inEndOfFrame = false;
            // Queued destroys run only after the end-of-frame coroutines, so a WaitForEndOfFrame
            // coroutine here still sees an object destroyed earlier in the frame as alive; Unity
            // destroys it after the Update loop and before rendering.
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in queue) { DestroyNow(obj); }
            }
            foreach (AsyncOperation op in operations.ToArray())
            {
                // Progress rises by a fixed 0.3 per frame instead of with real loading. An
                // operation made during frame N's scripts reads 0.3 after that frame and 0.6 after
                // N+1, then hits the 0.9 cap in N+2, when the scene loads if allowSceneActivation
                // is set. With allowSceneActivation cleared, progress holds at 0.9, as in Unity.
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f && op.allowSceneActivation)
                {
                    operations.Remove(op);
                    DoLoad(scenes.First(s => s.name == op.sceneName));
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                DoLoad(scenes.First(s => s.name == name));
            }
            keysDown.Clear();
            buttonsDown.Clear();
            mouseUps.Clear();
        }

        /// <summary>Destroys every object and forgets scenes, coroutines and input (between tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => !g.destroyed && g.transform.parent == null).ToList()) { DestroyTree(go, true); }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            operations.Clear();
            scenes.Clear();
            queuedKeys.Clear();
            queuedButtons.Clear();
            queuedMouseUps.Clear();
            queuedEvents.Clear();
            pendingScene = null;
            PointerTarget = null;
            QuitRequested = false;
            LoadedScene = null;
            Resources.Clear();
            Errors.Clear();
        }

        static void Move<T>(HashSet<T> from, HashSet<T> to)
        {
            to.Clear();
            to.UnionWith(from);
            from.Clear();
        }

        static List<Component> ActiveScripts()
        {
            return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => c is MonoBehaviour && c.enabledNow).ToList();
        }

        internal static void Log(string kind, string text)
        {
            if (kind == "error" || kind == "exception") { Errors.Add(text); }
            Output("[" + kind + "] " + text);
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { LogException(e); }
        }

        static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) { e = e.InnerException; }
            Log("exception", e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---- objects and messages ----

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            loadingObjects?.Add(go);
        }

        internal static Component CreateComponent(Type type, GameObject go)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.go = go;
            go.components.Add(component);
            return component;
        }

        internal static bool Send(Component component, string name, params object[] args)
        {
            MethodInfo method = FindMethod(component.GetType(), name, args.Length);
            if (method == null || component.destroyed) { return false; }
            try
            {
                object result = method.Invoke(component, args);
                if (result is IEnumerator routine && component is MonoBehaviour behaviour) { behaviour.StartCoroutine(routine); }
            }
            catch (Exception e) { LogException(e); }
            return true;
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(Component); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
                }
                methods[key] = method;
            }
            return method;
        }

        /// <summary>Brings an object's subtree up to date with its activation: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(GameObject go)
        {
            if (loadingObjects != null || go.destroyed) { return; }
            RefreshOne(go);
            foreach (Transform child in go.transform.children.ToArray()) { Refresh(child.gameObject); }
        }

        static void RefreshOne(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component.destroyed) { continue; }
                if (go.activeInHierarchy && !component.awoken)
                {
                    component.awoken = true;
                    Send(component, "Awake");
                }
                bool enable = go.activeInHierarchy && (!(component is Behaviour behaviour) || behaviour.enabledFlag);
                if (enable && !component.enabledNow)
                {
                    component.enabledNow = true;
                    Send(component, "OnEnable");
                }
                else if (!enable && component.enabledNow)
                {
                    component.enabledNow = false;
                    Send(component, "OnDisable");
                }
                if (!go.activeInHierarchy) { StopCoroutines(component); }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj)) { destroyQueue.Add(obj); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) { return; }
            if (obj is GameObject go) { DestroyTree(go, true); }
            else if (obj is Component component)
            {
                DestroyComponent(component);
                component.go.components.Remove(component);
            }
            else { obj.destroyed = true; }
        }

        static void DestroyTree(GameObject go, bool detach)
        {
            if (go.destroyed) { return; }
            foreach (Component component in go.components.ToArray()) { DestroyComponent(component); }
            foreach (Transform child in go.transform.children.ToArray()) { DestroyTree(child.gameObject, false); }
            if (detach) { go.transform.Attach(null); }
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component component)
        {
            if (component.destroyed) { return; }
            if (component.enabledNow)
            {
                component.enabledNow = false;
                Send(component, "OnDisable");
            }
            StopCoroutines(component);
            if (component.awoken) { Send(component, "OnDestroy"); }
            component.destroyed = true;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position)
        {
            if (original is Component component)
            {
                GameObject copy = (GameObject)Clone(component.gameObject, position);
                return copy.components[component.gameObject.components.IndexOf(component)];
            }
            if (!(original is GameObject source)) { throw new ArgumentException("Instantiate takes a GameObject or a Component"); }

            var map = new Dictionary<Object, Object>();
            List<GameObject> saved = loadingObjects;
            loadingObjects = new List<GameObject>();
            GameObject root;
            try
            {
                root = CopyTree(source, null, map);
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
            }
            finally
            {
                saved?.AddRange(loadingObjects);
                loadingObjects = saved;
            }
            root.name = source.name + "(Clone)";
            if (position.HasValue) { root.transform.position = position.Value; }
            Refresh(root);
            return root;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect) { ((RectTransform)copy.transform).anchoredPosition = rect.anchoredPosition; }
            copy.transform.Attach(parent);
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                map[component] = CreateComponent(component.GetType(), copy);
            }
            foreach (Transform child in source.transform.children) { CopyTree(child.gameObject, copy.transform, map); }
            return copy;
        }

        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            if (source is Behaviour behaviour) { ((Behaviour)copy).enabledFlag = behaviour.enabledFlag; }
            bool engineType = source.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = source.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType)) { continue; }
                    if (!engineType && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) { continue; }
                    field.SetValue(copy, Remap(field.GetValue(source), map));
                }
            }
        }

        /// <summary>
        /// Unity's Instantiate rebuilds fields through serialization, deep-copying Serializable
        /// classes and leaving unserializable types such as dictionaries at their defaults. Here,
        /// any other reference is handed to the copy as it is, and only arrays and generic lists
        /// get new containers, whose elements are remapped but not cloned.
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj) { return map.TryGetValue(obj, out Object mapped) ? mapped : obj; }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) { copy.SetValue(Remap(array.GetValue(i), map), i); }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) { copy.Add(Remap(item, map)); }
                return copy;
            }
            if (value is Events.UnityEvent unityEvent) { return unityEvent.Copy(); }
            return value;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                co.wait = Coroutine.Wait.None;
                if (co.done || co.stopped) { return; }
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (Exception e)
                {
                    LogException(e);
                    more = false;
                }
                if (co.stopped) { return; }
                if (!more)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    foreach (Coroutine waiter in co.waiters.ToArray()) { Step(waiter); }
                    return;
                }
                object current = co.routine.Current;
                if (current is IEnumerator nested) { current = StartCoroutine(co.owner, nested); }
                if (current is Coroutine child)
                {
                    if (child.done) { continue; }
                    co.wait = Coroutine.Wait.Child;
                    child.waiters.Add(co);
                    return;
                }
                if (current is AsyncOperation op)
                {
                    if (op.isDone) { continue; }
                    co.wait = Coroutine.Wait.Operation;
                    co.operation = op;
                    return;
                }
                // Every other yielded value, null included, resumes on the next frame, where Unity
                // would wait out time-based instructions such as WaitForSeconds.
                co.wait = current is WaitForEndOfFrame ? Coroutine.Wait.EndOfFrame : Coroutine.Wait.NextFrame;
                co.resumeFrame = co.wait == Coroutine.Wait.EndOfFrame && !inEndOfFrame ? Frame : Frame + 1;
                return;
            }
        }

        static void StopCoroutines(Component owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner).ToList())
            {
                co.stopped = true;
                coroutines.Remove(co);
            }
        }

        // ---- scenes ----

        internal static void LoadLevel(string name) { pendingScene = name; }

        internal static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { sceneName = name };
            operations.Add(op);
            return op;
        }

        static void DoLoad(Scene scene)
        {
            foreach (GameObject go in LiveObjects().Where(g => g.transform.parent == null && !g.dontDestroy).ToList()) { DestroyTree(go, true); }
            var created = new List<GameObject>();
            loadingObjects = created;
            try { scene.build(); }
            finally { loadingObjects = null; }
            foreach (GameObject go in created) { RefreshOne(go); }
            LoadedScene = scene.name;
            foreach (Component component in ActiveScripts()) { Send(component, "OnLevelWasLoaded", scene.index); }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, EndOfFrame, Child, Operation }
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Wait wait;
        internal int resumeFrame;
        internal AsyncOperation operation;
        internal bool done;
        internal bool stopped;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }
}
