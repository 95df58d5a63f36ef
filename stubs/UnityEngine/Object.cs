// Stand-in for Unity's UnityEngine.Object: the base of everything the engine owns. An object compares
// equal to null once destroyed, and Instantiate clones a GameObject tree with its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceID = 1;
        int instanceID = nextInstanceID++;
        internal bool destroyed;

        string nameField = "";

        // A component's name is its GameObject's.
        public string name
        {
            get { Component c = this as Component; return c != null && c.gameObjectField != null ? c.gameObjectField.name : nameField; }
            set { Component c = this as Component; if (c != null && c.gameObjectField != null) c.gameObjectField.name = value; else nameField = value; }
        }

        public int GetInstanceID() { return instanceID; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>
        /// An argument that is not a UnityEngine.Object becomes null through the cast, so a
        /// destroyed object here equals any such argument, a string for one; Unity's Equals returns
        /// false for an argument of another type.
        /// </summary>
        public override bool Equals(object other) { return this == (other as Object); }
        public override int GetHashCode() { return instanceID; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        // Called by the engine when the object goes away; GameObject and Component tear down their parts.
        internal virtual void OnEngineDestroy() { destroyed = true; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, position, rotation, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, position, rotation, null);
        }

        static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGO = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGO == null)
            {
                // Every field is copied as it stands, private, non-serialized and delegate fields
                // included; Unity copies only the serialized data into the new object, so its
                // clone keeps its own initial values for the rest.
                Object copy = (Object)original.MemberwiseClone();
                copy.ResetIdentity();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(sourceGO, map);
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
            clone.name = sourceGO.name + "(Clone)";
            if (parent != null) clone.transform.SetParent(parent, false);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            clone.transform.localScale = sourceGO.transform.localScale;
            clone.Awaken();
            return map[original];
        }

        void ResetIdentity()
        {
            instanceID = nextInstanceID++;
            destroyed = false;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, true);
            Engine.Register(go);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfField = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(copy);
                if (c is Behaviour) ((Behaviour)copy).enabledField = ((Behaviour)c).enabled;
                map[c] = copy;
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        // Copies what Unity serializes (public fields and [SerializeField] ones), pointing references
        // into the source tree at their counterparts in the clone. The stand-ins' own components keep
        // their state in fields of their own, so all of those are copied. Delegates (event handlers) are
        // never serialized, so a clone starts with none.
        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!standIn && (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))) continue;
                    f.SetValue(target, Remap(f.GetValue(source), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : value;
            // Arrays of value types, like generic lists of value types below, skip the copy and
            // reach the last return, so source and clone share one array or list here; in Unity
            // each clone gets its own copy of a serialized array or list.
            if (value is Array array && !array.GetType().GetElementType().IsValueType)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && !list.GetType().GetGenericArguments()[0].IsValueType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference, such as an instance of a plain serializable class, is shared by
            // source and clone here, whereas Unity serializes such a value inline and gives the
            // clone its own copy.
            return value;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                // Only components are matched, so FindObjectsOfType<GameObject>() gives an empty
                // array here, while Unity returns the active GameObjects of the scene.
                foreach (Component c in go.components)
                    if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }
    }
}
