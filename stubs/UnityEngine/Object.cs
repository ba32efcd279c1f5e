// Stand-in for the engine (UnityEngine): its objects, components and the messages it sends to
// scripts, plain and in memory. Written from what the project's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object exists) { return !(exists == null); }
        public static bool operator ==(Object a, Object b) {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Destroys at once, children and components included. Unity defers the destruction until
        /// after the current frame's update loop and sends OnDestroy; this stub sends no OnDestroy,
        /// and the object reads as null immediately.
        /// </summary>
        public static void Destroy(Object obj) {
            if (obj == null) {
                return;
            }
            var gameObject = obj as GameObject;
            if (gameObject != null) {
                foreach (Transform child in gameObject.transform) {
                    Destroy(child.gameObject);
                }
                foreach (var component in gameObject.components.ToList()) {
                    Destroy(component);
                }
                gameObject.transform.parent = null;
                GameObject.live.Remove(gameObject);
            }
            var behaviour = obj as Behaviour;
            if (behaviour != null && behaviour.Running()) {
                Message(behaviour, "OnDisable");
            }
            var attached = obj as Component;
            if (attached != null && !(attached is Transform)) {
                attached.gameObject.components.Remove(attached);
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Unity copies the whole hierarchy; this copies only the source's own components,
        /// shallowly by MemberwiseClone, so children are not copied and references into the source
        /// still point at it.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            var source = (GameObject)original;
            var copy = new GameObject(source.name + "(Clone)");
            copy.SetActive(false);
            foreach (var component in source.components.Where(c => !(c is Transform))) {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                var behaviour = clone as Behaviour;
                if (behaviour != null) {
                    behaviour.awoken = behaviour.started = false;
                }
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetActive(source.activeSelf);
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Includes inactive objects, unlike Unity's FindObjectsOfType, which skips them; so
        /// SingletonScript.i can find a script before its object is activated.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object {
            return GameObject.live.Cast<Object>().Concat(GameObject.live.SelectMany(g => g.components)).OfType<T>().ToArray();
        }

        /// <summary>
        /// Calls the target's parameterless method of that name, of any access, if it has one.
        /// </summary>
        internal static void Message(object target, string methodName) {
            for (var type = target.GetType(); type != null; type = type.BaseType) {
                var method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null) {
                    method.Invoke(target, null);
                    return;
                }
            }
        }
    }

    public sealed class GameObject : Object {
        internal static List<GameObject> live = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public int layer;
        public bool activeSelf { get; private set; }
        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name) {
            this.name = name;
            activeSelf = true;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            live.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() {
            var component = new T { gameObject = this };
            components.Add(component);
            var behaviour = component as Behaviour;
            if (activeInHierarchy && behaviour != null) {
                behaviour.Wake();
            }
            return component;
        }

        public T GetComponent<T>() where T : Component {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value) {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy) {
                Activate(value);
            }
        }

        void Activate(bool value) {
            foreach (var behaviour in components.OfType<Behaviour>().ToList()) {
                if (value) {
                    behaviour.Wake();
                } else if (behaviour.enabled) {
                    Message(behaviour, "OnDisable");
                }
            }
            foreach (Transform child in transform) {
                if (child.gameObject.activeSelf) {
                    child.gameObject.Activate(value);
                }
            }
        }

        /// <summary>
        /// A name that no component has is silently ignored; Unity's SendMessage by default logs an
        /// error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName) {
            foreach (var component in components.ToList()) {
                Message(component, methodName);
            }
        }

        public void BroadcastMessage(string methodName) {
            SendMessage(methodName);
            foreach (Transform child in transform) {
                child.gameObject.BroadcastMessage(methodName);
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component {
        internal bool awoken, started;
        bool isEnabled = true;
        public bool enabled {
            get { return isEnabled; }
            set {
                if (isEnabled != value && awoken && gameObject.activeInHierarchy) {
                    Message(this, value ? "OnEnable" : "OnDisable");
                }
                isEnabled = value;
            }
        }

        internal bool Running() {
            return !destroyed && isEnabled && awoken && gameObject.activeInHierarchy;
        }

        internal void Wake() {
            if (!awoken) {
                awoken = true;
                Message(this, "Awake");
            }
            if (isEnabled) {
                Message(this, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        /// <summary>
        /// Runs the routine at once to its first yield; the host resumes it once a frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) {
            if (routine.MoveNext()) {
                EngineHost.coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
            }
        }
    }

    public class Transform : Component, IEnumerable {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        /// <summary>
        /// Position is kept per transform with no local space: moving or reparenting a parent
        /// leaves its children where they are, whereas in Unity they follow.
        /// </summary>
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Transform parent {
            get { return parentTransform; }
            set {
                if (parentTransform != null) {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null) {
                    value.children.Add(this);
                }
            }
        }

        public Transform FindChild(string name) {
            return children.FirstOrDefault(child => child.name == name);
        }

        public IEnumerator GetEnumerator() {
            return children.ToList().GetEnumerator();
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle) {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }
}
