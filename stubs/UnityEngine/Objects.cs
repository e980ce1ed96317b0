// Stand-in for the Unity engine (UnityEngine): objects with Unity's null, game objects, components,
// transforms and scripts. A plain replacement written for this project, with only the members that
// the game's scripts and the host example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        // Unity's null: a destroyed object compares equal to null and is false.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? (bool)b && ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static void DontDestroyOnLoad(Object target) =>
            ((target as Component)?.gameObject ?? (GameObject)target).persistent = true;

        public static GameObject Instantiate(GameObject original) =>
            Instantiate(original, original.transform.position, Quaternion.identity);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Components are copied field by field, so references to objects inside the original
            // tree still point at the originals; Unity remaps such references to the matching
            // clones.
            GameObject copy = original.CopyTree();
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            Engine.Wake(copy);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public bool activeInHierarchy =>
            activeSelf && !destroyed && (ReferenceEquals(transform.parent, null) || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.Register(this);
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (Engine.defer == 0 && component is MonoBehaviour behaviour)
            {
                Engine.Wake(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        // Searches this object and the descendants that are active themselves (or all of them).
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            components.OfType<T>().Concat(transform.children
                .Where(c => includeInactive || c.gameObject.activeSelf)
                .SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was == activeInHierarchy || Engine.defer > 0) return;
            if (value) Engine.Wake(this);
            else Engine.Deactivated();
        }

        /// <summary>
        /// Every script is called, disabled ones and those on an inactive object included, and a
        /// missing method is skipped silently. Unity sends no messages to inactive objects and by
        /// default logs an error when nothing receives the message.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// An unknown tag gives an empty array here, unlike Unity, which throws for a tag that is
        /// not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.Objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

        internal GameObject CopyTree()
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.components.Clear();
            foreach (Component component in components)
            {
                Component clone = component.Copy();
                clone.gameObject = copy;
                copy.components.Add(clone);
                if (clone is Transform t) copy.transform = t;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CopyTree().transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);

        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;

        // Positions are translations only: a child's world position is its parent's plus its own.
        public Vector3 position
        {
            get => (parentTransform ? parentTransform.position : Vector3.zero) + localPosition;
            set => localPosition = value - (parentTransform ? parentTransform.position : Vector3.zero);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>
        /// Reparenting wakes or deactivates nothing even when activeInHierarchy changes; Unity
        /// sends OnEnable or OnDisable in that case.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public Transform GetChild(int index) => children[index];

        internal override Component Copy()
        {
            var copy = (Transform)base.Copy();
            copy.parentTransform = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, pivot, sizeDelta, offsetMin, offsetMax;

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// The rect always starts at 0,0 and takes its size from sizeDelta alone; in Unity its
        /// position is offset by the pivot, and its size also depends on the anchors.
        /// </summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, enabledNow, started;

        /// <summary>
        /// Ignores whether the script is enabled, whereas Unity's isActiveAndEnabled also needs the
        /// script to be enabled.
        /// </summary>
        public bool isActiveAndEnabled => gameObject.activeInHierarchy;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.awake = copy.enabledNow = copy.started = false;
            return copy;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, realtime;
        internal int frame;
        internal double until;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }
}
