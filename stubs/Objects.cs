// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform. It keeps the state the game sets and sends the messages Unity sends;
// nothing is drawn. Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal string m_Name;
        [NonSerialized] internal bool destroyed;

        public virtual string name
        {
            get => m_Name;
            set => m_Name = value;
        }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            var aNull = a is null || a.destroyed;
            var bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Gives the bare name; Unity's ToString adds the type in parentheses after it.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            Cloner.Clone(original, parent, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Cloner.Clone(original, null, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });

        /// <summary>Removes the object at the end of the frame, or t seconds later.</summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (obj) Engine.destroying.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root, so any object carries its whole tree; Unity acts only on root
            // objects and logs a warning when given a child.
            if (go) go.transform.root.gameObject.m_Scene = Engine.dontDestroy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool m_Active = true;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal Scene.Data m_Scene;

        /// <summary>
        /// A plain field that takes any string; Unity throws on setting a tag that is not defined
        /// in the tag manager. FindGameObjectWithTag below likewise gives null for such a tag,
        /// where Unity throws.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name = "New Game Object")
        {
            m_Name = name;
            m_Scene = Engine.building ?? Engine.activeScene;
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
            Engine.objects.Add(this);
        }

        /// <summary>Every object has a RectTransform here, so UI scripts find one on any object.</summary>
        public Transform transform => (Transform) components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;

        public bool activeInHierarchy =>
            !destroyed && !isAsset && m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal Scene.Data scene => transform.parent == null ? m_Scene : transform.root.gameObject.m_Scene;

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component) Activator.CreateInstance(type, true);
            c.gameObject = this;
            Cloner.FillDefaults(c, 0);
            components.Add(c);
            Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        [NonSerialized] GameObject m_GameObject;

        public GameObject gameObject
        {
            get => m_GameObject;
            internal set => m_GameObject = value;
        }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        [NonSerialized] internal bool awoken, started, onEnableCalled;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.Refresh(gameObject);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine {routine = routine, owner = this};
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.Where(c => c.owner == this).ToList().ForEach(c => c.done = true);
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value);
        }

        public Transform root => m_Parent == null ? this : m_Parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var position = this.position;
            var rotation = this.rotation;
            if (m_Parent == null) gameObject.m_Scene = gameObject.scene;
            m_Parent?.children.Remove(this);
            m_Parent = p;
            p?.children.Add(this);
            // Only position and rotation are carried over; Unity also adjusts localScale so that
            // the world scale stays.
            if (worldPositionStays)
            {
                this.position = position;
                this.rotation = rotation;
            }
            Engine.Refresh(gameObject);
        }

        public void SetAsFirstSibling()
        {
            // A root object keeps its place here; Unity moves it first among the scene's root
            // objects.
            if (m_Parent == null) return;
            m_Parent.children.Remove(this);
            m_Parent.children.Insert(0, this);
        }

        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var local = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(localRotation) * (local - localPosition);
            return new Vector3(Divide(v.x, localScale.x), Divide(v.y, localScale.y), Divide(v.z, localScale.z));
        }

        static float Divide(float a, float b) => b == 0 ? 0 : a / b;

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// Stored apart from localPosition, with no anchors or layout, so setting it moves nothing;
        /// in Unity the anchored position drives where the transform sits.
        /// </summary>
        public Vector3 anchoredPosition3D;

        public Vector2 anchoredPosition
        {
            get => anchoredPosition3D;
            set => anchoredPosition3D = new Vector3(value.x, value.y, anchoredPosition3D.z);
        }
    }
}
