// Stands in for the Unity engine: objects, components, the transform hierarchy and prefab copies,
// with only the members that the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null ? b.destroyed : b is null && a.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        // Copies the hierarchy and its components' fields; references inside it point at the copies.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            // Every field is copied, private ones too, and so is a script's started flag, so a
            // copy of an already started script never gets Start, whereas Unity copies only
            // serialized fields and starts each new instance; copies of prefabs, which never
            // start, do get Start.
            var copies = new Dictionary<object, object>();
            Collect(original.transform, copies);
            foreach (var copy in copies.Values)
            {
                for (var type = copy.GetType(); type != null; type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(copy, Remap(field.GetValue(copy), copies));
                    }
                }
            }
            var root = ((GameObject)copies[original]).transform;
            root.parent = null;
            root.SetParent(parent);
            root.position = position;
            root.rotation = rotation;
            return root.gameObject;
        }

        static void Collect(Transform transform, Dictionary<object, object> copies)
        {
            copies[transform.gameObject] = transform.gameObject.MemberwiseClone();
            foreach (var component in transform.gameObject.components)
            {
                copies[component] = component.MemberwiseClone();
            }
            foreach (var child in transform.children)
            {
                Collect(child, copies);
            }
        }

        static object Remap(object value, Dictionary<object, object> copies)
        {
            if (value is Object original && copies.TryGetValue(original, out var copy))
                return copy;
            if (value is IList list)
            {
                var fresh = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType(), list);
                for (int i = 0; i < fresh.Count; i++)
                {
                    fresh[i] = Remap(fresh[i], copies);
                }
                return fresh;
            }
            return value;
        }

        /// <summary>
        /// Takes effect at once, whereas Unity destroys at the end of the frame: the object
        /// compares equal to null and leaves the hierarchy before later scripts in the same step
        /// run.
        /// </summary>
        public static void Destroy(Object target)
        {
            target.destroyed = true;
            if (target is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            else if (target is GameObject gameObject)
            {
                (gameObject.transform.parent?.children ?? Engine.roots).Remove(gameObject.transform);
                MarkDestroyed(gameObject.transform);
            }
        }

        static void MarkDestroyed(Transform transform)
        {
            transform.gameObject.destroyed = true;
            foreach (var component in transform.gameObject.components)
            {
                component.destroyed = true;
            }
            foreach (var child in transform.children)
            {
                MarkDestroyed(child);
            }
        }

        public static T FindAnyObjectByType<T>() where T : Object => Engine.Active<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        // A new object joins the running scene at its root.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(transform);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Calls no Awake or OnEnable, which Unity runs inside AddComponent; here a script's first
        /// call is Start, just before its first engine message.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Engine.Active<Transform>().FirstOrDefault(t => t.gameObject.name == name)?.gameObject;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    // Holds its place relative to its parent, so children follow the parent.
    public class Transform : Component
    {
        public Transform parent { get; internal set; }
        internal List<Transform> children = new();
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // Ignores the parents' localScale, whereas Unity scales a child's offset by them.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * new Vector3(1, 0, 0);

        // Keeps the world position and rotation.
        public void SetParent(Transform newParent)
        {
            var (oldPosition, oldRotation) = (position, rotation);
            (parent?.children ?? Engine.roots).Remove(this);
            parent = newParent;
            (parent?.children ?? Engine.roots).Add(this);
            position = oldPosition;
            rotation = oldRotation;
        }

        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);

        // The scripts look with world up, so the look has no roll.
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var direction = (worldPosition - position).normalized;
            rotation = Quaternion.Euler(-MathF.Asin(direction.y) * Mathf.Rad2Deg, MathF.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, 0);
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
    }

    public class ExecuteInEditMode : Attribute
    {
    }
}
