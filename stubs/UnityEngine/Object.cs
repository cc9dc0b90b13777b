// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour and the attributes and enums the scripts use. Plain C#, no engine behind it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type[] types;
        public RequireComponent(params Type[] requiredComponents) { types = requiredComponents; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }

    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        /// <summary>A component's name is its GameObject's name.</summary>
        public string name
        {
            get
            {
                Component c = this as Component;
                return c != null && c.owner != null ? c.owner.name : objectName;
            }
            set
            {
                Component c = this as Component;
                if (c != null && c.owner != null) c.owner.name = value;
                else objectName = value;
            }
        }

        public HideFlags hideFlags { get; set; }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object && this == (Object)o; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject;
            if (go != null) { go.DestroyObject(); return; }
            Component c = obj as Component;
            if (c != null) { c.gameObject.RemoveComponent(c); return; }
            obj.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal static readonly List<GameObject> all = new List<GameObject>();
        bool selfActive = true;
        Transform objectTransform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            objectTransform = new Transform();
            Attach(objectTransform);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return objectTransform; } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public bool activeSelf { get { return selfActive; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !selfActive) return false;
                Transform p = objectTransform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (value == selfActive || destroyed) return;
            bool parentActive = objectTransform.parent == null || objectTransform.parent.gameObject.activeInHierarchy;
            selfActive = value;
            if (parentActive) Engine.ActivationChanged(this, value);
        }

        void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in rc.types)
                {
                    if (GetComponent(required) == null && !required.IsAbstract) AddComponent(required);
                }
            }
            Component c = (Component)Activator.CreateInstance(type);
            Attach(c);
            Engine.Added(c);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            Engine.Removing(c);
            components.Remove(c);
            c.destroyed = true;
        }

        internal void DestroyObject()
        {
            foreach (Transform child in objectTransform.Children()) child.gameObject.DestroyObject();
            if (activeInHierarchy) Engine.ActivationChanged(this, false);
            foreach (Component c in components.ToArray()) c.destroyed = true;
            objectTransform.SetParentRaw(null);
            destroyed = true;
            all.Remove(this);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components) if (c is T) return c as T;
            return null;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() where T : class
        {
            List<T> list = new List<T>();
            foreach (Component c in components) if (c is T) list.Add(c as T);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive) where T : class
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components) if (c is T) list.Add(c as T);
            foreach (Transform child in objectTransform.Children()) child.gameObject.Collect(list, includeInactive);
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        /// <summary>Calls the method on every MonoBehaviour of this object (disabled ones too); nothing on an inactive object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && Messages.Call(mb, methodName, value)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        /// <summary>Host: every live GameObject, active or not, in creation order.</summary>
        public static GameObject[] FindAll() { return all.ToArray(); }

        public static GameObject Find(string name)
        {
            // Only the object's own name is compared here. Unity also accepts a path with slashes
            // and walks the hierarchy to find the child.
            foreach (GameObject go in all) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws an
            // exception for it.
            foreach (GameObject go in all) if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            // As in FindWithTag, an undefined tag gives an empty array here, where Unity throws.
            foreach (GameObject go in all) if (go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public Rigidbody rigidbody { get { return owner.rigidbody; } }
        public Collider collider { get { return owner.collider; } }
        public Camera camera { get { return owner.camera; } }
        public Renderer renderer { get { return owner.renderer; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public bool CompareTag(string t) { return owner.tag == t; }
        public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() where T : class { return owner.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return owner.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        bool behaviourEnabled = true;

        public bool enabled
        {
            get { return behaviourEnabled; }
            set
            {
                if (value == behaviourEnabled) return;
                behaviourEnabled = value;
                Engine.EnabledChanged(this, value);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal readonly int order = Engine.NextOrder();

        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator routine = Messages.Invoke(this, methodName, null) as IEnumerator;
            return routine == null ? null : Engine.StartCoroutine(this, methodName, routine);
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { internal bool done; }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
