// Stand-in for UnityEngine.GameObject: active state (OnEnable/OnDisable on the subtree), tag, layer, isStatic,
// components, Find over active scene objects, FindGameObjectsWithTag, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal bool activeSelfField = true;
        internal bool inScene;
        internal bool keepOnLoad;
        private string tagField = "Untagged";
        private Transform transformField;
        internal readonly List<Component> ComponentList = new List<Component>();

        public int layer { get; set; }
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
            if (!Engine.buildingAsset)
                MarkInScene();
        }

        // an object outside the scene (asset or clone under construction)
        internal GameObject(string name, bool outsideScene)
        {
            this.name = name;
            transformField = new Transform();
            transformField.gameObjectField = this;
            ComponentList.Add(transformField);
        }

        public Transform transform
        {
            get { return transformField; }
        }

        public string tag
        {
            get { return tagField; }
            // Any string is stored, and null becomes "Untagged"; Unity instead reports an error
            // when the tag is not defined in the Tag Manager.
            set { tagField = value == null ? "Untagged" : value; }
        }

        public bool CompareTag(string tag)
        {
            return tagField == tag;
        }

        public bool activeSelf
        {
            get { return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfField)
                    return false;
                Transform p = transformField.parentField;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value)
                return;
            activeSelfField = value;
            ActivationChanged();
        }

        // run Awake/OnEnable/OnDisable over the subtree after its activity may have changed
        internal void ActivationChanged()
        {
            if (destroyed || !inScene)
                return;
            List<GameObject> objs = new List<GameObject>();
            transformField.CollectSubtree(objs);
            foreach (GameObject go in objs)
            {
                foreach (Component c in go.ComponentList.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null)
                        b.RefreshState();
                }
            }
        }

        internal void MarkInScene()
        {
            if (inScene)
                return;
            inScene = true;
            Engine.AddObject(this);
            foreach (Component c in ComponentList)
                Engine.AddComponent(c);
            for (int i = 0; i < transformField.childCount; i++)
                transformField.GetChild(i).gameObject.MarkInScene();
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent rc = (RequireComponent)a;
                Type[] needed = new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 };
                foreach (Type t in needed)
                {
                    if (t != null && GetComponent(t) == null)
                        AddComponent(t);
                }
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (transformField.GetType() == componentType)
                    return null;
                return ReplaceTransform(componentType);
            }
            Component c = AddComponentSilently(componentType);
            if (inScene)
            {
                Engine.AddComponent(c);
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                    mb.RefreshState();
            }
            return c;
        }

        internal Component AddComponentSilently(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObjectField = this;
            ComponentList.Add(c);
            return c;
        }

        // a RectTransform (or other Transform subclass) takes the place of the plain Transform
        internal Transform ReplaceTransform(Type type)
        {
            Transform old = transformField;
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.gameObjectField = this;
            t.TakeOver(old);
            transformField = t;
            ComponentList[ComponentList.IndexOf(old)] = t;
            old.destroyed = true;
            return t;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in ComponentList)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in ComponentList)
            {
                if (!c.destroyed && c is T)
                    list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in ComponentList)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                    list.Add(c);
            }
            return list.ToArray();
        }

        // the first in this object or its children, on an active object
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            Component[] all = GetComponentsInChildren(typeof(T), false);
            return all.Length > 0 ? (T)(object)all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            Component[] all = GetComponentsInChildren(typeof(T), includeInactive);
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++)
                result[i] = (T)(object)all[i];
            return result;
        }

        // inactive objects (the root too, and what is below them) are searched only with includeInactive
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            if (!includeInactive && !activeInHierarchy)
                return list.ToArray();
            CollectComponents(type, includeInactive, list);
            return list.ToArray();
        }

        private void CollectComponents(Type type, bool includeInactive, List<Component> list)
        {
            list.AddRange(GetComponents(type));
            for (int i = 0; i < transformField.childCount; i++)
            {
                GameObject child = transformField.GetChild(i).gameObject;
                if (includeInactive || child.activeSelfField)
                    child.CollectComponents(type, includeInactive, list);
            }
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        // calls the method (public or private) on every MonoBehaviour of this object; a string argument is
        // converted to the parameter type (int, float, bool, string, GameObject by name)
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in ComponentList.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed)
                    continue;
                MethodInfo m = Engine.FindMessageMethod(mb.GetType(), methodName, value != null);
                if (m == null)
                    continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = new object[ps.Length];
                // Unity's SendMessage passes the value as given, so a mismatched type fails there.
                // This stub goes through ConvertArg instead: a string is parsed into an int,
                // float, bool or GameObject parameter, and a null value for a value-type parameter
                // becomes that type's default.
                if (ps.Length == 1)
                    args[0] = ConvertArg(value, ps[0].ParameterType);
                Engine.Invoke(mb, m, args);
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        private static object ConvertArg(object value, Type type)
        {
            string s = value as string;
            if (s == null)
            {
                if (value == null && type.IsValueType)
                    return Activator.CreateInstance(type);
                return value;
            }
            if (type == typeof(string) || type == typeof(object))
                return s;
            if (type == typeof(int))
                return int.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
            if (type == typeof(float))
                return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
            if (type == typeof(bool))
                return bool.Parse(s);
            if (type == typeof(GameObject))
                return FindAny(s);
            return Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        // an active object of that name, else an inactive one (a UI target may be a hidden panel)
        private static GameObject FindAny(string name)
        {
            GameObject found = Find(name);
            if (found != null)
                return found;
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.destroyed && go.name == name)
                    return go;
            }
            return null;
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            if (name == null)
                return null;
            string[] parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.destroyed && go.activeInHierarchy && go.MatchesPath(parts, rooted))
                    return go;
            }
            return null;
        }

        private bool MatchesPath(string[] parts, bool rooted)
        {
            Transform t = transformField;
            int i = parts.Length - 1;
            for (; i >= 0; i--)
            {
                if (rooted && i == 0 && parts[0] == "")
                    break;
                if (t == null || t.gameObject.name != parts[i])
                    return false;
                t = t.parentField;
            }
            return !rooted || t == null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                // A tag that no object carries gives an empty array here, while Unity throws for a
                // tag that is not defined in the Tag Manager.
                if (!go.destroyed && go.tagField == tag && go.activeInHierarchy)
                    list.Add(go);
            }
            return list.ToArray();
        }

        // ---- destroy ----

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            List<GameObject> objs = new List<GameObject>();
            transformField.CollectSubtree(objs);
            foreach (GameObject go in objs)
            {
                foreach (Component c in go.ComponentList.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null)
                        b.Shutdown();
                }
            }
            if (destroyed)
                return;
            foreach (GameObject go in objs)
            {
                go.destroyed = true;
                foreach (Component c in go.ComponentList)
                    c.destroyed = true;
            }
            transformField.SetParentRaw(null);
        }
    }
}
