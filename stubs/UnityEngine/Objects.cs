// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform) with the members that src/ and example/ call. Objects,
// hierarchy, activation and the script messages are real; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        public int GetInstanceID() => id;

        public override string ToString() => name;

        /// <summary>As in Unity, a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : (o == null && destroyed);
        public override int GetHashCode() => id;

        /// <summary>Destroys a game object with its children, or a component, at the end of the frame.</summary>
        public static void Destroy(Object obj) => Host.QueueDestroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity's DontDestroyOnLoad acts only on root objects and warns otherwise, while this
            // stub marks the root of whatever hierarchy the target is in, so that whole tree
            // survives scene loads.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        /// <summary>The first active component of that type in the loaded scenes.</summary>
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type) =>
            Host.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToArray<Object>();

        /// <summary>
        /// Copies the whole hierarchy with its components and their field values; references into the
        /// copied hierarchy point at the copy. An active copy runs Awake and OnEnable at once.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            Host.Activate(copy);
            return (T)(original is GameObject ? copy : map[original]);
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.active = source.active;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (var child in source.transform.children.ToList())
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                // This stub copies every instance field, private and non-serialized ones included,
                // and any collection other than an Object array (lists, other arrays, nested class
                // instances) is shared by reference with the original, while Unity's Instantiate
                // copies only serialized fields and gives the copy its own collections.
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out var mapped)) v = mapped;
                    else if (v is Object[] arr)
                    {
                        var copy = (Object[])Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                        for (int i = 0; i < arr.Length; i++)
                            copy[i] = arr[i] is Object e && map.TryGetValue(e, out var m) ? m : arr[i];
                        v = copy;
                    }
                    f.SetValue(to, v);
                }
            }
            to.OnCloned();
        }
    }

    /// <summary>
    /// FindObjectsOfTypeAll in this stub searches only objects in loaded scenes, so objects made
    /// with Host.Prefab are never found, while Unity's version also returns assets such as prefabs.
    /// </summary>
    public static class Resources
    {
        /// <summary>Every object of that type in the loaded scenes, inactive ones included.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type) =>
            Host.SceneObjects().SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray<Object>();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keepOnLoad;
        internal bool asset;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }

        /// <summary>A new object in the scene; with typeof(RectTransform) it is a UI object.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Host.Register(this);
            foreach (var t in components.Where(t => t != typeof(RectTransform)))
                AddComponent(t);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;

        public bool activeInHierarchy =>
            !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool InScene => !destroyed && !transform.root.gameObject.asset;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Host.ActivityChanged(this, was);
        }

        public bool CompareTag(string t) => tag == t;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list)
        {
            if (!go.activeInHierarchy) return;
            list.AddRange(go.components.OfType<T>());
            foreach (var c in go.transform.children) Collect(c.gameObject, list);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) Host.Activate(this);
            return c;
        }

        /// <summary>The first active object with that name in the loaded scenes.</summary>
        public static GameObject Find(string name) =>
            Host.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal bool live;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        /// <summary>
        /// Read-only in this stub, while Unity's Component.tag can also be set.
        /// </summary>
        public string tag => gameObject.tag;
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        /// <summary>Engine hook: the object has become active (particles start playing).</summary>
        internal virtual void OnActivated() { }

        /// <summary>Engine hook: gives a copy its own per-component state (clip log, material).</summary>
        internal virtual void OnCloned() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour m && gameObject != null && gameObject.activeInHierarchy)
                {
                    if (value) Host.Activate(gameObject);
                    else Host.Disable(m);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Runs the named IEnumerator method as a coroutine, up to its first yield now.</summary>
        public void StartCoroutine(string methodName)
        {
            var m = Host.FindMethod(GetType(), methodName, Type.EmptyTypes);
            // This stub starts a coroutine only while the script is enabled and its object active,
            // while Unity also starts one on a disabled script whose object is active.
            if (m != null && live) Host.StartCoroutine(this, (IEnumerator)m.Invoke(this, null));
        }

        /// <summary>Calls the named method after delay seconds of game time.</summary>
        public void Invoke(string methodName, float time) => Host.Invoke(this, methodName, time);

        public static void print(object message) => Debug.Log(message);
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform root => parentTransform == null ? this : parentTransform.root;

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            Host.ActivityChanged(gameObject, was);
        }

        /// <summary>
        /// Internal in this stub, though Unity's Transform.lossyScale is public.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScl;
                if (parentTransform != null) s.Scale(parentTransform.lossyScale);
                return s;
            }
        }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = Quaternion.Normalize(value); }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Vector3 position
        {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = p;
            s.Scale(lossyScale);
            return position + rotation * s;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = localRot * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.Self ? rotation * translation : translation;
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// This stub has no anchors or pivot, so anchoredPosition is just localPosition's x and y,
        /// while in Unity it is measured from the anchors.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// This stub ignores the type, so AddComponent and the GameObject constructor never add
        /// required components, while Unity adds them automatically.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
