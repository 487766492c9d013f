// Stand-in for the Unity engine, not the engine: the object lifecycle that the game's scripts rely on
// (living, destroyed and unloaded objects, components, the transform hierarchy, Instantiate, Destroy).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        // Objects in memory; a destroyed or unloaded object is not here and compares equal to null.
        internal static readonly HashSet<Object> living = new HashSet<Object>();

        public Object() {
            living.Add(this);
        }

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b) {
            bool aNull = (object)a == null || !living.Contains(a);
            bool bNull = (object)b == null || !living.Contains(b);

            if (aNull || bNull) return aNull && bNull;

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        /// <summary>
        /// Copies a GameObject with its children and components, points every reference inside the copy
        /// at the copied part, and calls Awake on the copied scripts.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object {
            // The copy keeps the original's name, and only a GameObject can be passed. Unity adds
            // "(Clone)" to the copy's name and also accepts a component, copying its game object.
            var map = new Dictionary<Object, Object>();
            Collect(original as GameObject, map);

            foreach (Object copy in map.Values) Remap(copy, map);

            ((GameObject)map[original]).transform.parent = null;

            foreach (Object copy in map.Values) Send(copy, "Awake");

            return (T)map[original];
        }

        private static void Collect(GameObject g, Dictionary<Object, Object> map) {
            map[g] = Copy(g);
            foreach (Component c in g.components) map[c] = Copy(c);
            foreach (Transform child in g.transform.children) Collect(child.gameObject, map);
        }

        private static Object Copy(Object o) {
            Object c = (Object)o.MemberwiseClone();
            living.Add(c);

            return c;
        }

        private static void Remap(Object o, Dictionary<Object, Object> map) {
            for (System.Type t = o.GetType(); t != null; t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    object v = f.GetValue(o);

                    if (v is IList list) {
                        IList copy = v is System.Array a ? (IList)a.Clone() : (IList)System.Activator.CreateInstance(v.GetType(), v);
                        for (int i = 0; i < copy.Count; i++) copy[i] = Map(copy[i], map);
                        f.SetValue(o, copy);
                    }
                    else f.SetValue(o, Map(v, map));
                }
            }
        }

        private static object Map(object v, Dictionary<Object, Object> map) {
            return v is Object o && map.TryGetValue(o, out Object copy) ? copy : v;
        }

        /// <summary>
        /// There is no frame loop, so Destroy acts at once.
        /// </summary>
        public static void Destroy(Object o) {
            DestroyImmediate(o);
        }

        public static void DestroyImmediate(Object o) {
            if (o is GameObject g) {
                g.transform.parent = null;
                foreach (Transform child in g.transform.children.ToArray()) DestroyImmediate(child.gameObject);
                foreach (Component c in g.components) living.Remove(c);
            }

            // A destroyed component stays in its game object's component list here, so
            // GetComponent can still return it (comparing equal to null); Unity removes it from
            // the object.
            living.Remove(o);
        }

        // Calls a script's message method, such as Awake, as the engine does.
        internal static void Send(Object o, string message) {
            o.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(o, null);
        }
    }

    public sealed class GameObject : Object {
        internal List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform {
            get { return (Transform)components[0]; }
        }

        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            Send(c, "Awake");

            return c;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() {
            List<T> found = components.OfType<T>().ToList();
            foreach (Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());

            return found.ToArray();
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public override string name {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component {
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject, new() {
            // No Awake or OnEnable is sent here, whereas Unity sends both to a ScriptableObject
            // that CreateInstance makes.
            return new T();
        }
    }

    public class Transform : Component {
        private Transform _parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// Moves this transform from its old parent's children to the new parent's.
        /// </summary>
        public Transform parent {
            get { return _parent; }
            // The local position, rotation and scale stay as they are, whereas Unity's parent
            // setter adjusts them to keep the world placement.
            set {
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Transform GetChild(int index) {
            return children[index];
        }

        public Matrix4x4 localToWorldMatrix {
            get {
                Matrix4x4 local = new Matrix4x4 { m = System.Numerics.Matrix4x4.CreateScale(localScale.n) * System.Numerics.Matrix4x4.CreateFromQuaternion(localRotation.n) * System.Numerics.Matrix4x4.CreateTranslation(localPosition.n) };

                return parent == null ? local : parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix {
            get {
                System.Numerics.Matrix4x4.Invert(localToWorldMatrix.m, out System.Numerics.Matrix4x4 inverse);

                return new Matrix4x4 { m = inverse };
            }
        }
    }
}
