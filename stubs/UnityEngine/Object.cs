// Stand-in for UnityEngine.Object (Unity engine, not rebuilt): a name, a destroyed state that makes
// the object compare equal to null, Instantiate (clones a GameObject with its components and children,
// copying serialized fields) and Destroy.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool IsDestroyed;

        public virtual string name { get; set; }

        public override string ToString() => $"{name} ({GetType().Name})";

        public static implicit operator bool(Object p_exists) => !IsNull(p_exists);

        public static bool operator ==(Object p_x, Object p_y)
        {
            bool xNull = IsNull(p_x), yNull = IsNull(p_y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(p_x, p_y);
        }

        public static bool operator !=(Object p_x, Object p_y) => !(p_x == p_y);

        private static bool IsNull(Object p_object) => p_object is null || p_object.IsDestroyed;

        public static Object Instantiate(Object original) => Cloner.Clone(original);

        public static T Instantiate<T>(T original) where T : Object => (T) Cloner.Clone(original);

        /// <summary>Destroys at once: a GameObject with its children (OnDisable, then OnDestroy), or one component.</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    go.DestroyInternal();
                    break;
                case Transform t:
                    t.gameObject.DestroyInternal();
                    break;
                case Component c:
                    c.gameObject.RemoveComponentInternal(c);
                    break;
                default:
                    obj.IsDestroyed = true;
                    break;
            }
        }

        public static void DontDestroyOnLoad(Object target) => GameObjectOf(target)?.MoveToDontDestroyOnLoad();

        private static GameObject GameObjectOf(Object p_object) => p_object switch
        {
            GameObject go => go,
            Component c => c.gameObject,
            _ => null
        };
    }
}
