// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine, not rebuilt): the owner
// GameObject, component lookups that forward to it, and the enabled flag with OnEnable/OnDisable.
namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public string tag
        {
            get => _gameObject.tag;
            set => _gameObject.tag = value;
        }

        public override string name
        {
            get => _gameObject?.name;
            set => _gameObject.name = value;
        }

        internal void Attach(GameObject p_gameObject) => _gameObject = p_gameObject;

        /// <summary>
        /// CompareTag forwards to GameObject.CompareTag, which in this stub only compares strings,
        /// so a tag that is not defined in the project just gives false, where Unity reports an
        /// error for it.
        /// </summary>
        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(System.Type type) => _gameObject.GetComponent(type);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => _gameObject.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        internal bool Awoken;
        internal bool Started;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (Awoken && gameObject.activeInHierarchy) Lifecycle.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => _enabled && Awoken && gameObject.activeInHierarchy;
    }
}
