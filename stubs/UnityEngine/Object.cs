// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, Transform),
// written from what the scripts in src/ call. No renderer, physics or animation system.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        // A destroyed object is false and equals null, as in the engine.
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t) return t;
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is Component c)
                return (T)(Object)Clone(c.gameObject).components[c.gameObject.components.IndexOf(c)];
            return (T)(Object)Clone((GameObject)(Object)original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            GameObject go = Clone(source, position, rotation);
            return original is Component oc ? go.components[source.components.IndexOf(oc)] : go;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        // Destroyed at the end of the frame once t seconds of scaled time have passed.
        public static void Destroy(Object obj, float t) { Engine.destroyQueue.Add((obj, Time.timeD + t)); }

        internal virtual void DestroyNow() { destroyed = true; }

        // Copies the object with its children and components; fields that point into the copied
        // hierarchy are pointed at the copies.
        static GameObject Clone(GameObject source, Vector3? position = null, Quaternion? rotation = null)
        {
            var map = new Dictionary<Object, Object>();
            GameObject go = CloneTree(source, null, map);
            go.name = source.name + "(Clone)";
            go.transform.position = position ?? source.transform.position;
            go.transform.rotation = rotation ?? source.transform.rotation;
            foreach (Object copy in new List<Object>(map.Values))
                if (copy is Component c && !(c is Transform)) Remap(c, map);
            if (go.activeInHierarchy && !Engine.building) Engine.Wake(go);
            return go;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.active = source.active;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (parent) go.transform.Attach(parent);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
                if (!(c is Transform))
                {
                    // This is a shallow memberwise copy: every field is copied, private or not,
                    // and non-Object references such as lists stay shared with the original,
                    // whereas Unity copies only serialized fields and gives the clone its own
                    // copies of them.
                    Component copy = (Component)c.MemberwiseClone();
                    copy.gameObject = go;
                    copy.OnCloned();
                    go.components.Add(copy);
                    map[c] = copy;
                }
            foreach (Transform child in source.transform.children.ToArray())
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
                    else if (v is Object[] a && f.FieldType.GetElementType().IsSubclassOf(typeof(Object)))
                    {
                        var copy = (Object[])a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (!ReferenceEquals(copy[i], null) && map.TryGetValue(copy[i], out Object m)) copy[i] = m;
                        f.SetValue(c, copy);
                    }
                }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, isAsset;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return !destroyed && !isAsset && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            // Deactivation only stops coroutines here; OnDisable is never sent, unlike Unity.
            if (activeInHierarchy && !was && !Engine.building) Engine.Wake(this);
            else if (was && !activeInHierarchy) Engine.StopRoutines(this);
        }

        public bool CompareTag(string t) { return tag == t; }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        // Required components are added first; the new component wakes at once on an active object.
        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (components.Find(x => r.type.IsInstanceOfType(x)) == null)
                    AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy && !Engine.building) Engine.Wake(c);
            return c;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (Component c in components.ToArray())
                    if (c is MonoBehaviour && !c.destroyed)
                        received |= Engine.Call(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // Only an exact name matches here, whereas Unity also accepts a slash-separated path
            // of parent and child names.
            return Engine.objects.Find(go => go.name == name && go.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined matches nothing and gives null here, where Unity throws a
            // UnityException.
            return Engine.objects.Find(go => go.tag == tag && go.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// No OnDisable or OnDestroy message reaches the components, whereas Unity sends both on
        /// destruction.
        /// </summary>
        internal override void DestroyNow()
        {
            base.DestroyNow();
            Engine.StopRoutines(this);
            Engine.objects.Remove(this);
            foreach (Component c in components) c.destroyed = true;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            if (transform.parent) transform.parent.children.Remove(transform);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObject.SendMessage(methodName, value, options);
        }

        internal virtual void OnCloned() { }

        internal override void DestroyNow()
        {
            base.DestroyNow();
            gameObject.components.Remove(this);
            if (this is MonoBehaviour m) Engine.Stop(m);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                // Disabling sends no OnDisable here, unlike Unity.
                bool was = isEnabled;
                isEnabled = value;
                if (value && !was && gameObject.activeInHierarchy && this is MonoBehaviour m && m.awoken)
                    Engine.Call(this, "OnEnable", null);
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // Parent scale is ignored: world position is the parent's position plus its rotation
            // applied to localPosition, with none of Unity's scaling by the parent's scale, and
            // localScale is stored but never applied.
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

        // Setting the parent keeps the world position and rotation.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // localScale is left unchanged here, whereas Unity's parent setter also adjusts it
                // to keep the world scale.
                Vector3 p = position;
                Quaternion r = rotation;
                bool was = gameObject.activeInHierarchy;
                if (parentTransform != null) parentTransform.children.Remove(this);
                Attach(value);
                position = p;
                rotation = r;
                if (gameObject.activeInHierarchy && !was && !Engine.building) Engine.Wake(gameObject);
                else if (was && !gameObject.activeInHierarchy) Engine.StopRoutines(gameObject);
            }
        }

        internal void Attach(Transform p)
        {
            parentTransform = p;
            if (p != null) p.children.Add(this);
        }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Transform FindChild(string n) { return children.Find(c => c.name == n); }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            if (d.magnitude > 0) rotation = Quaternion.LookRotation(d);
        }

        public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
