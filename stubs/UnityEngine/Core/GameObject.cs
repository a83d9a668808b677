// Stand-in for the Unity engine: GameObject, its components, activation, tags and layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, where RequireComponent can name up to three types and each missing one is
    /// added, this stub adds only the first named type.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool _activeSelf = true;
        private string _tag = "Untagged";
        internal bool dontDestroyOnLoad;
        /// <summary>Set while the engine builds a copy, so no Awake runs before its fields are copied.</summary>
        internal bool holdLifecycle;

        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool hold)
        {
            this.name = name;
            holdLifecycle = hold;
            transform = new Transform();
            transform.Attach(this);
            components.Add(transform);
            Engine.Register(this);
        }

        public GameObject gameObject => this;

        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
        /// anything else.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get => _tag;
            set
            {
                if (!ProjectSettings.IsTag(value)) throw new UnityException($"Tag: {value} is not defined.");
                _tag = value;
            }
        }

        public bool CompareTag(string tag) => _tag == tag;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !_activeSelf) return false;
                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// The scene is always the active scene's name, or "DontDestroyOnLoad", whereas Unity
        /// reports the scene the object was actually created or loaded in.
        /// </summary>
        public SceneManagement.Scene scene => new SceneManagement.Scene(dontDestroyOnLoad ? "DontDestroyOnLoad" : SceneManagement.SceneManager.GetActiveScene().name);

        public void SetActive(bool value)
        {
            if (_activeSelf == value || destroyed) return;
            var before = Engine.ActiveSnapshot(this);
            _activeSelf = value;
            Engine.ApplyActivation(before);
        }

        internal void SetActiveSilently(bool value) => _activeSelf = value;

        #region Components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && !req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null)
                    AddComponent(req.m_Type0);

            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) SwapToRectTransform();
                return transform;
            }

            var c = AddComponentRaw(type);
            Engine.FillSerializable(c);
            if (!holdLifecycle) Engine.OnAdded(c);
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
                throw new ArgumentException($"Can't add component '{type.Name}' because it is abstract or not a Component.");
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            Engine.RegisterComponent(c);
            return c;
        }

        private void SwapToRectTransform()
        {
            var old = transform;
            var rect = new RectTransform();
            rect.Attach(this);
            rect.TakeOver(old);
            components[components.IndexOf(old)] = rect;
            transform = rect;
            old.destroyed = true;
        }

        internal void RemoveComponent(Component c) => components.Remove(c);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => HierarchyComponents(includeInactive).OfType<T>().ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>Self first, then children depth first; inactive objects left out unless asked.</summary>
        internal IEnumerable<Component> HierarchyComponents(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in components.ToArray())
                if (!c.destroyed) yield return c;
            foreach (var child in transform.Children.ToArray())
                foreach (var c in child.gameObject.HierarchyComponents(includeInactive))
                    yield return c;
        }

        #endregion

        #region Messages

        public void SendMessage(string methodName, object value = null) => SendMessageToBehaviours(methodName, value);

        /// <summary>Calls the named method on every MonoBehaviour of this object that declares it.</summary>
        internal void SendMessageToBehaviours(string methodName, object arg)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    Engine.Invoke(mb, methodName, arg);
        }

        #endregion

        #region Find

        /// <summary>Active objects only, by name or by a path of names from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var root in Engine.GameObjects.ToArray())
                {
                    if (!root || root.transform.parent != null || root.name != parts[0] || !root.activeInHierarchy) continue;
                    var found = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (found && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            return Engine.GameObjects.FirstOrDefault(g => g && g.name == name && g.activeInHierarchy);
        }

        #endregion
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
