// Stand-in for the Unity engine (not Unity itself): objects, components and the scene they live in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool isNull(Object o) { return o is null || o.destroyed; }

        public static bool operator ==(Object a, Object b) { return isNull(a) ? isNull(b) : !isNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !isNull(o); }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        // Removed at the end of the frame; a GameObject goes with its children.
        public static void Destroy(Object obj)
        {
            if (!isNull(obj)) Engine.pendingDestroys.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (isNull(obj)) return;
            if (obj is GameObject gameObject)
            {
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                // No OnDisable or OnDestroy message is sent to the scripts here, unlike Unity,
                // which sends both when an object is destroyed.
                gameObject.markDestroyed();
                Engine.compact();
            }
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject?.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // An active copy in the scene: components and children with their public fields, Awake at once.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The rotation is ignored, and only a GameObject original can be copied here; Unity
            // applies the rotation, and for a component it clones that component's object and
            // returns the copy of the component.
            GameObject source = original as GameObject;
            GameObject copy = copyObject(source, position, null);
            copy.activeSelf = true;
            foreach (MonoBehaviour behaviour in copy.GetComponentsInChildren<MonoBehaviour>())
            {
                Engine.awake(behaviour);
            }
            return copy as T;
        }

        static GameObject copyObject(GameObject source, Vector3 position, Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            copy.tag = source.tag;
            copy.activeSelf = source.activeSelf;
            copy.transform.position = position;
            copy.transform.SetParent(parent);
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                Component clone = (Component)Activator.CreateInstance(component.GetType(), true);
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    field.SetValue(clone, field.GetValue(component));
                }
                copy.attach(clone, false);
            }
            foreach (Transform child in source.transform.children)
            {
                copyObject(child.gameObject, position + (child.position - source.transform.position), copy.transform);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool inScene;
        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        // An asset (a prefab) stays outside the scene: no messages, no contacts.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (inScene) Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable message is sent here, while Unity sends them whenever a
            // script's object becomes active or inactive.
            activeSelf = value;
            if (activeInHierarchy)
            {
                foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>()) Engine.awake(behaviour);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            attach(component, true);
            return component;
        }

        internal void attach(Component component, bool awakeNow)
        {
            component.gameObject = this;
            components.Add(component);
            if (!inScene) return;
            if (component is MonoBehaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
                if (awakeNow && activeInHierarchy) Engine.awake(behaviour);
            }
            if (component is Collider2D collider) Engine.colliders.Add(collider);
            if (component is Rigidbody2D body) Engine.bodies.Add(body);
        }

        internal void markDestroyed()
        {
            destroyed = true;
            foreach (Component component in components) component.destroyed = true;
            foreach (Transform child in transform.children) child.gameObject.markDestroyed();
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        // The object itself always, then the children active in the hierarchy (all of them with
        // includeInactive): the children of an inactive object are skipped by default.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>(GetComponents<T>());
            foreach (Transform child in transform.children.Where(c => includeInactive || c.gameObject.activeInHierarchy))
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => !o.destroyed && o.name == name && o.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => !o.destroyed && o.tag == tag && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject?.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 worldPosition;
        public Transform parent { get; private set; }
        public int childCount { get { return children.Count; } }

        // Moving a transform moves its children along.
        public Vector3 position
        {
            get { return worldPosition; }
            set
            {
                Vector3 move = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children) child.position = child.position + move;
            }
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index) { return children[index]; }
    }

    // Messages (Awake, Start, Update, OnTrigger..., OnCollisionEnter2D) are found by name, as the engine does.
    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;
    }
}
