// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): a destroyed object compares equal to null, Destroy waits
// for the end of the frame, Instantiate copies a whole hierarchy, lifecycle messages go through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) { return IsNull(a) && IsNull(b); }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name; }

        public static void Destroy(Object obj) { if (!IsNull(obj)) { Engine.QueueDestroy(obj); } }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) { Engine.DestroyNow(obj); } }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }

        /// <summary>
        /// The rotation argument is ignored, and only the position reaches the copy.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) { go.transform.root.gameObject.dontDestroy = true; }
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            // Only components are searched, so asking for GameObject gives an empty array, where
            // Unity returns the scene's active game objects.
            List<Component> found = Engine.LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(type.IsInstanceOfType).ToList();
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) { result.SetValue(found[i], i); }
            return (Object[])result;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;
        internal bool dontDestroy;

        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
        {
            foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.go = this;
            components.Add(transform);
            Engine.Register(this);
        }

        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfFlag) { return false; }
                Transform parent = transform.parent;
                return parent == null ? !isAsset : parent.gameObject.activeInHierarchy;
            }
        }

        internal bool IsAsset { get { return transform.root.gameObject.isAsset; } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) { return; }
            activeSelfFlag = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component component = Engine.CreateComponent(type, this);
            Engine.Refresh(this);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>()
        {
            // The object's own component is returned even when the object is inactive, and the
            // search enters children whose activeSelf is true; Unity returns a component only from
            // an active GameObject.
            T own = GetComponent<T>();
            if (own != null) { return own; }
            foreach (Transform child in transform.children.Where(c => c.gameObject.activeSelf))
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) { return found; }
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            // A method with no receiver is skipped silently, where Unity's SendMessage logs an
            // error by default.
            foreach (Component component in components.ToArray())
            {
                Engine.Send(component, methodName);
            }
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only, whereas Unity also accepts a path of parent and child
            // names joined by a slash.
            return Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.LiveObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal bool enabledNow;
        internal bool started;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public void SendMessage(string methodName) { go.SendMessage(methodName); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) { return; }
                enabledFlag = value;
                if (go != null) { Engine.Refresh(go); }
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            // Adds parent positions only and ignores parent scale. A child at local (1,0,0) under
            // a parent at (2,0,0) with scale 2 sits at (3,0,0) here but at (4,0,0) in Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            Attach(newParent);
            if (worldPositionStays) { position = world; }
            Engine.Refresh(go);
        }

        internal void Attach(Transform newParent)
        {
            if (parentTransform != null) { parentTransform.children.Remove(this); }
            parentTransform = newParent;
            if (newParent != null) { newParent.children.Add(this); }
        }

        public void SetAsFirstSibling() { Move(0); }

        public void SetAsLastSibling() { Move(parentTransform == null ? 0 : parentTransform.children.Count - 1); }

        void Move(int index)
        {
            if (parentTransform == null) { return; }
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(index, this);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }
}
