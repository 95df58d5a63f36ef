// Stand-in for Unity's Component, Behaviour and MonoBehaviour: a component belongs to one GameObject;
// a MonoBehaviour gets Unity's messages by name (Awake, OnEnable, Start, Update...), runs coroutines
// and Invoke calls through the engine's player loop.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;
        internal bool awoken;

        public GameObject gameObject { get { return gameObjectField; } }
        public Transform transform { get { return gameObjectField.transform; } }

        /// <summary>
        /// Unity's Component.tag can also be set; this stub only reads it.
        /// </summary>
        public string tag { get { return gameObject.tag; } }

        public bool CompareTag(string tag) { return gameObject.tag == tag; }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

        // The object became active in the hierarchy (or the component was added to an active one).
        internal virtual void Activate() { awoken = true; }
        internal virtual void Deactivate() { }

        internal override void OnEngineDestroy()
        {
            if (destroyed) return;
            if (gameObjectField != null && gameObjectField.activeInHierarchy && !(this is Transform)) Deactivate();
            base.OnEngineDestroy();
            if (gameObjectField != null) gameObjectField.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (!awoken || gameObject == null || !gameObject.activeInHierarchy) return;
                if (value) OnEnabled(); else OnDisabled();
            }
        }

        public bool isActiveAndEnabled { get { return enabledField && gameObject != null && gameObject.activeInHierarchy; } }

        internal virtual void OnEnabled() { }
        internal virtual void OnDisabled() { }

        internal override void Activate()
        {
            base.Activate();
            if (enabledField) OnEnabled();
        }

        internal override void Deactivate()
        {
            if (awoken && enabledField) OnDisabled();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.SendMessage(this, "Awake");
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabledField) OnEnabled();
        }

        internal override void OnEnabled() { Engine.SendMessage(this, "OnEnable"); }

        internal override void OnDisabled() { Engine.SendMessage(this, "OnDisable"); }

        internal override void Deactivate()
        {
            base.Deactivate();
            Engine.StopCoroutines(this, null);
        }

        internal override void OnEngineDestroy()
        {
            if (destroyed) return;
            bool wasAwake = awoken;
            base.OnEngineDestroy();
            Engine.StopCoroutines(this, null);
            Engine.CancelInvokes(this, null);
            if (wasAwake) Engine.SendMessage(this, "OnDestroy");
        }

        public static void print(object message) { Debug.Log(message); }

        /// <summary>
        /// A coroutine starts here even when the object is inactive, and so do the string overloads
        /// below. Unity refuses to start one on an inactive game object and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object routine = value == null ? Engine.Call(this, methodName) : Engine.Call(this, methodName, value);
            return Engine.StartCoroutine(this, (IEnumerator)routine, methodName);
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.StopCoroutine(this, routine.routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Invoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvokes(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }
    }
}
