// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the object model the scripts derive from,
// the enabled state with its OnEnable/OnDisable, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized]
        internal GameObject gameObjectField;

        public GameObject gameObject
        {
            get { return gameObjectField; }
        }

        public Transform transform
        {
            get { return gameObjectField == null ? null : gameObjectField.transform; }
        }

        public override string name
        {
            get { return gameObjectField == null ? base.name : gameObjectField.name; }
            set
            {
                if (gameObjectField == null)
                    base.name = value;
                else
                    gameObjectField.name = value;
            }
        }

        public bool CompareTag(string tag)
        {
            return gameObjectField.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObjectField.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObjectField.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObjectField.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObjectField.GetComponentsInChildren<T>();
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            if (this is Transform)
            {
                Debug.LogError("Destroying the Transform of a GameObject is not allowed; destroy the GameObject instead.");
                return;
            }
            Behaviour b = this as Behaviour;
            if (b != null)
                b.Shutdown();
            destroyed = true;
            if (gameObjectField != null)
                gameObjectField.ComponentList.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized]
        internal bool enabledField = true;
        [NonSerialized]
        internal bool awoken;
        [NonSerialized]
        internal bool isOn;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value)
                    return;
                enabledField = value;
                RefreshState();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledField && gameObjectField != null && gameObjectField.activeInHierarchy; }
        }

        // brings Awake/OnEnable/OnDisable up to date with the object's activity and the enabled flag
        internal void RefreshState()
        {
            MonoBehaviour mb = this as MonoBehaviour;
            if (destroyed || gameObjectField == null || !gameObjectField.inScene)
                return;
            bool active = gameObjectField.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                if (mb != null)
                    Engine.Call(mb, "Awake");
                if (destroyed)
                    return;
                active = gameObjectField.activeInHierarchy;
            }
            bool on = active && enabledField;
            if (on && !isOn)
            {
                isOn = true;
                if (mb != null)
                    Engine.Call(mb, "OnEnable");
            }
            else if (!on && isOn)
            {
                isOn = false;
                if (mb != null)
                    Engine.Call(mb, "OnDisable");
            }
            if (mb != null && !gameObjectField.activeInHierarchy)
                mb.StopAllCoroutines();
        }

        // OnDisable and OnDestroy before the behaviour goes away
        internal void Shutdown()
        {
            MonoBehaviour mb = this as MonoBehaviour;
            if (isOn)
            {
                isOn = false;
                if (mb != null)
                    Engine.Call(mb, "OnDisable");
            }
            if (mb != null)
            {
                mb.StopAllCoroutines();
                if (awoken)
                {
                    awoken = false;
                    Engine.Call(mb, "OnDestroy");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        internal bool started;
        [NonSerialized]
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (gameObjectField == null || !gameObjectField.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine, null);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            System.Reflection.MethodInfo m = Engine.FindMessageMethod(GetType(), methodName, false);
            if (m == null || m.GetParameters().Length != 0)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = m.Invoke(this, new object[0]) as IEnumerator;
            if (routine == null)
                return null;
            Coroutine co = StartCoroutine(routine);
            if (co != null)
                co.methodName = methodName;
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
                co.Stop();
        }
    }
}
