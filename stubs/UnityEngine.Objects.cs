// Stand-in for the Unity engine's scene objects: game objects, their components and hierarchy,
// cloning of prefabs and deferred destruction.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        public static GameObject Instantiate(GameObject original) => Instantiate(original, (Transform)null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            GameObject clone = Instantiate(original);
            clone.transform.position = position;
            clone.transform.localRotation = rotation;
            return clone;
        }

        /// <summary>
        /// Copies the object with its children and components; references into the original point
        /// into the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent) {
            var copies = new Dictionary<Object, Object>();
            GameObject clone = original.Copy(copies);
            foreach (Object copy in copies.Values) {
                copy.Remap(copies);
            }
            clone.transform.SetParent(parent);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        public static void Destroy(Object obj) {
            Engine.destroying.Add(obj);
        }

        void Remap(Dictionary<Object, Object> copies) {
            for (System.Type type = GetType(); type != typeof(Object); type = type.BaseType) {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (field.GetValue(this) is Object value && copies.TryGetValue(value, out Object copy)) {
                        field.SetValue(this, copy);
                    }
                }
            }
        }

        internal Object Clone() => (Object)MemberwiseClone();

        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name) {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal IEnumerable<GameObject> children => Engine.objects.Where(o => ReferenceEquals(o.transform.parent, transform)).ToList();

        public void SetActive(bool value) {
            // In this stub SetActive only stores the flag; Unity also calls OnEnable or OnDisable
            // on the object's scripts when it changes.
            activeSelf = value;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public void SendMessage(string methodName, object value = null) {
            if (!components.OfType<MonoBehaviour>().Select(b => Engine.Call(b, methodName, value)).ToList().Contains(true)) {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// Finds an active object by name, or by a path such as "Parent/Child".
        /// </summary>
        public static GameObject Find(string name) {
            string[] path = name.Split('/');
            return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.IsAt(path, path.Length - 1));
        }

        bool IsAt(string[] path, int i) => name == path[i] && (i == 0 || transform.parent is Transform p && p.gameObject.IsAt(path, i - 1));

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();

        internal GameObject Copy(Dictionary<Object, Object> copies) {
            GameObject copy = (GameObject)Clone();
            copies[this] = copy;
            copy.components = components.Select(c => (Component)(copies[c] = c.Clone())).ToList();
            Engine.objects.Add(copy);
            foreach (GameObject child in children) {
                child.Copy(copies);
            }
            return copy;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    /// <summary>
    /// Position, rotation and scale; a child's position follows its parent's position only.
    /// </summary>
    public class Transform : Component {
        Transform _parent;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position {
            get => _parent is null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent is null ? value : value - _parent.position;
        }

        public Transform parent {
            get => _parent;
            set {
                Vector3 world = position;
                _parent = value;
                position = world;
            }
        }

        /// <summary>
        /// Unlike Unity's SetParent, which by default keeps the world position, this keeps
        /// localPosition, so the object moves along with its new parent; only the parent setter
        /// keeps the world position.
        /// </summary>
        internal void SetParent(Transform value) {
            _parent = value;
        }
    }

    public class MonoBehaviour : Component {
        internal bool awake, started;

        public void StartCoroutine(IEnumerator routine) {
            Engine.StartCoroutine(this, routine);
        }
    }
}
