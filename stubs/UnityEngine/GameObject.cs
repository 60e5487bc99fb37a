// Stand-in for UnityEngine.GameObject (Unity engine, not rebuilt): components in order, tag, layer,
// active state and the scene it lies in. AddComponent calls Awake and OnEnable on an active object;
// SetActive calls OnEnable/OnDisable down the hierarchy, as the engine does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> s_live = new List<GameObject>();

        private readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;

        /// <summary>The scene that holds this object as a root; null for children and assets.</summary>
        internal SceneData RootOf;
        /// <summary>True for prefab assets, which live in no scene and get no messages.</summary>
        internal bool IsAsset;

        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !IsDestroyed &&
                                         (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : !IsAsset);
        public Scene scene => new Scene(transform.root.gameObject.RootOf);

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
            _components.Add(transform);
            s_live.Add(this);
            SceneManager.AddRoot(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var type in components) AddComponent(type);
        }

        #region Components

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type) == null) AddComponent(require.m_Type);
            }

            if (componentType == typeof(Transform)) return transform;
            if (componentType == typeof(RectTransform)) return transform as RectTransform ?? SwapToRectTransform();

            var component = (Component) Activator.CreateInstance(componentType, true);
            component.Attach(this);
            _components.Add(component);
            if (activeInHierarchy) Lifecycle.Activate(component);
            return component;
        }

        private RectTransform SwapToRectTransform()
        {
            var rect = new RectTransform();
            rect.Attach(this);
            rect.CopyFrom(transform);
            if (RootOf != null) RootOf.Roots[RootOf.Roots.IndexOf(transform)] = rect;
            _components[0] = rect;
            transform = rect;
            return rect;
        }

        internal void AddClonedComponent(Component p_component)
        {
            if (p_component is Transform t)
            {
                _components[0] = t;
                transform = t;
            }
            else
            {
                _components.Add(p_component);
            }

            p_component.Attach(this);
        }

        internal IEnumerable<Component> Components => _components;

        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => (T) (object) GetComponent(typeof(T));

        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        /// <summary>Depth first, parents before their children; inactive objects are skipped unless asked for.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject p_go, bool p_includeInactive, List<T> p_found)
        {
            if (!p_includeInactive && !p_go.activeSelf) return;
            p_found.AddRange(p_go._components.OfType<T>());
            foreach (var child in p_go.transform.Children) Collect(child.gameObject, p_includeInactive, p_found);
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeSelf) continue;
                var component = t.gameObject.GetComponent<T>();
                if (component != null) return component;
            }

            return default;
        }

        #endregion

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// Only the exact name is compared against each live active object, so a name with '/'
        /// finds nothing here, while Unity reads it as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            s_live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) Lifecycle.Propagate(this, activeInHierarchy);
        }

        #region Engine internals

        /// <summary>
        /// Any object is detached from its parent and moved here, while Unity applies
        /// DontDestroyOnLoad only to root objects and only warns for a child.
        /// </summary>
        internal void MoveToDontDestroyOnLoad()
        {
            transform.SetParent(null);
            SceneManager.MoveRoot(this, SceneManager.DontDestroyOnLoadScene);
        }

        internal void RemoveComponentInternal(Component p_component)
        {
            if (p_component is Transform) return;
            Lifecycle.Destroy(p_component, activeInHierarchy);
            _components.Remove(p_component);
        }

        /// <summary>
        /// Destruction happens at once, so the object compares equal to null right after Destroy;
        /// Unity delays it until after the current Update loop.
        /// </summary>
        internal void DestroyInternal()
        {
            if (IsDestroyed) return;
            if (activeInHierarchy) Lifecycle.Propagate(this, false);
            DestroyTree();
            transform.Detach();
        }

        private void DestroyTree()
        {
            foreach (var component in _components.ToArray()) Lifecycle.Destroy(component, false);
            foreach (var child in transform.Children.ToArray()) child.gameObject.DestroyTree();
            IsDestroyed = true;
            s_live.Remove(this);
        }

        #endregion
    }
}
