// Stand-in for the Unity engine, which can't run here: objects, components and the transform hierarchy,
// written from what the game's scripts call. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    /// <summary>
    /// The header text is ignored; Unity shows it above the field in the Inspector.
    /// </summary>
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { }
    public enum Space { World, Self }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u && this == u;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object o) => Host.doomed.Add(o);
        public static void DontDestroyOnLoad(Object o) => Root(o as GameObject ?? ((Component)o).gameObject).kept = true;
        static GameObject Root(GameObject g) => g.transform.parent ? Root(g.transform.parent.gameObject) : g;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) =>
            Host.Live().SelectMany(g => g.components.Prepend<Object>(g)).Where(type.IsInstanceOfType).ToArray();

        //Clones a GameObject with its components and children; references inside the copy point at the copy.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            // Unity also accepts a component and returns the matching component of the copy; here
            // the original must be a GameObject, or this cast throws an InvalidCastException.
            var copy = Clone((GameObject)(Object)original, parent, map);
            foreach (var c in map.Values.OfType<Component>())
                foreach (var f in Fields(c.GetType()))
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
            copy.SetActive(((GameObject)(Object)original).activeSelf);
            return (T)(Object)copy;
        }

        static GameObject Clone(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(map.Count > 0 ? src.name : src.name + "(Clone)") { layer = src.layer, tag = src.tag };
            copy.SetActive(false);
            map[src] = copy;
            map[src.transform] = copy.transform;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = src.transform.localPosition;
            copy.transform.localEulerZ = src.transform.localEulerZ;
            copy.transform.localScale = src.transform.localScale;
            foreach (var c in src.components.Where(c => c is not Transform))
            {
                // MemberwiseClone copies every field, serialized or not, and the copy shares
                // arrays and lists with the original; Unity copies only serialized fields and
                // gives the copy its own arrays and lists.
                var cc = (Component)c.MemberwiseClone();
                if (cc is MonoBehaviour b) b.awoken = b.started = false;
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (var child in src.transform.children.ToArray()) Clone(child.gameObject, copy.transform, map).SetActive(child.gameObject.activeSelf);
            return copy;
        }

        internal static IEnumerable<FieldInfo> Fields(Type t) =>
            t == null || t == typeof(Object) ? Enumerable.Empty<FieldInfo>()
            : t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Concat(Fields(t.BaseType));
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            // Unity also sends OnEnable and OnDisable when an object turns active or inactive, and
            // when enabled is set; this stub sends neither.
            if (!was && activeInHierarchy) Host.Awaken(this);
            if (was && !activeInHierarchy) Host.StopInactive();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            if (activeInHierarchy) Host.Awaken(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInParent<T>() => GetComponent<T>() is T c && c != null ? c : transform.parent ? transform.parent.gameObject.GetComponentInParent<T>() : default;

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (GetComponent<T>() is T c && c != null) return c;
            foreach (var child in transform.children)
                if (includeInactive || child.gameObject.activeSelf)
                    if (child.gameObject.GetComponentInChildren<T>(includeInactive) is T found && found != null) return found;
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Host.StopCoroutine(routine);
        public void StopAllCoroutines() => Host.StopCoroutines(this);
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForSecondsRealtime : YieldInstruction { internal readonly float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double until;
        internal bool done;
    }

    //Positions are kept local to the parent; rotation is about z only (2D).
    public class Transform : Component
    {
        Vector3 localPos;
        internal float localEulerZ;
        Vector3 scale = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => scale; set => scale = value; }
        public Vector3 lossyScale => parentTransform ? Mul(parentTransform.lossyScale, scale) : scale;
        float worldZ { get => localEulerZ + (parentTransform ? parentTransform.worldZ : 0f); set => localEulerZ += value - worldZ; }
        public Vector3 eulerAngles { get => new Vector3(0, 0, Mathf.Repeat(worldZ, 360f)); set => worldZ = value.z; }
        public Quaternion rotation { get => Quaternion.Euler(0, 0, worldZ); set => worldZ = value.eulerAngles.z; }
        public Vector3 up => Turn(worldZ, new Vector3(0, 1, 0));
        public Vector3 position
        {
            get => parentTransform ? parentTransform.TransformPoint(localPos) : localPos;
            set => localPos = parentTransform ? parentTransform.InverseTransformPoint(value) : value;
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position, lossy = lossyScale;
            float z = worldZ;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            worldZ = z;
            scale = p ? new Vector3(lossy.x / p.lossyScale.x, lossy.y / p.lossyScale.y, lossy.z / p.lossyScale.z) : lossy;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPos + Turn(localEulerZ, Mul(scale, p));
            return parentTransform ? parentTransform.TransformPoint(local) : local;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Turn(-localEulerZ, (parentTransform ? parentTransform.InverseTransformPoint(p) : p) - localPos);
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        /// <summary>
        /// Only zAngle is used; xAngle, yAngle and relativeTo are ignored, where Unity rotates
        /// about all three axes in the chosen space.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => localEulerZ += zAngle;

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Vector3 Turn(float degrees, Vector3 v)
        {
            double r = degrees * Mathf.Deg2Rad, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }
    }
}
