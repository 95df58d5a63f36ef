// Stand-in for Unity's GameObject: a named, tagged node of the scene holding a Transform and components.
// Components come alive (Awake, OnEnable) when their object is active in the hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        Transform transformField;

        /// <summary>
        /// Any string is taken as a tag here, including one the project does not define; Unity
        /// throws a UnityException when a tag that is not defined is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name) : this(name, true)
        {
            Engine.Register(this);
        }

        internal GameObject(string name, bool unregistered)
        {
            this.name = name;
            transformField = new Transform();
            AttachComponent(transformField);
        }

        internal void AttachComponent(Component c)
        {
            c.gameObjectField = this;
            components.Add(c);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return transformField; } }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfField) return false;
                Transform parent = transformField.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public bool active { get { return activeSelf; } }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            bool isActive = activeInHierarchy;
            if (!wasActive && isActive) Awaken();
            else if (wasActive && !isActive) Deactivate();
        }

        // Brings every component of this tree that is active in the hierarchy to life.
        internal void Awaken()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray()) c.Activate();
            foreach (Transform child in transformField.Children()) child.gameObject.Awaken();
        }

        internal void Deactivate()
        {
            foreach (Component c in components.ToArray()) c.Deactivate();
            foreach (Transform child in transformField.Children())
                if (child.gameObject.activeSelf) child.gameObject.Deactivate();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return transformField;
            Component c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            if (activeInHierarchy) c.Activate();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transformField.Children()) child.gameObject.CollectInChildren(found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformField; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null && !c.Equals(null)) return c;
            }
            return default(T);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        // Calls the method of that name on each behaviour of the object, as Unity's SendMessage does.
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour) Engine.SendMessage(c, methodName, value);
        }

        // Finds an active object by name, or by a path of names separated by '/'.
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
                Transform t = go.transform;
                bool matches = true;
                for (int i = path.Length - 2; i >= 0 && matches; i--)
                {
                    if (path[i] == "") { matches = t.parent == null; break; }
                    t = t.parent;
                    matches = t != null && t.name == path[i];
                }
                if (matches) return go;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined is compared like any other string here; Unity throws a
        /// UnityException for such a tag instead of searching.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject go in Engine.AllObjects())
                if (go.activeInHierarchy && go.tag == tag) found.Add(go);
            return found.ToArray();
        }

        internal override void OnEngineDestroy()
        {
            if (destroyed) return;
            if (activeInHierarchy) Deactivate();
            destroyed = true;
            foreach (Transform child in transformField.Children()) child.gameObject.OnEngineDestroy();
            foreach (Component c in components.ToArray()) c.OnEngineDestroy();
            transformField.DetachFromParent();
            Engine.Unregister(this);
        }
    }
}
