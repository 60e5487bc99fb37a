// Stand-in for UnityEngine.ScriptableObject (Unity engine, not rebuilt): a data asset made by
// CreateInstance, which calls Awake and OnEnable as the engine does.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T) CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject) Activator.CreateInstance(type, true);
            instance.name = "";
            instance.Wake();
            return instance;
        }

        internal void Wake()
        {
            Lifecycle.Send(this, "Awake");
            Lifecycle.Send(this, "OnEnable");
        }
    }
}
