// Part of the Unity engine stand-in (not rebuilt): sends the engine's messages (Awake, OnEnable,
// OnDisable, OnDestroy, Start, Update ...) to behaviours by name, as the engine does, whatever their
// access. An exception in a message is logged and the rest go on, as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Every behaviour that has been awoken and not destroyed, in creation order.</summary>
        internal static readonly List<Behaviour> Live = new List<Behaviour>();

        internal static void Send(Object p_target, string p_message, params object[] p_args)
        {
            var method = Find(p_target.GetType(), p_message);
            if (method == null || method.GetParameters().Length != p_args.Length) return;
            try
            {
                method.Invoke(p_target, p_args);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException, p_target);
            }
        }

        private static MethodInfo Find(Type p_type, string p_message)
        {
            if (s_methods.TryGetValue((p_type, p_message), out var found)) return found;
            for (var type = p_type; type != null && found == null; type = type.BaseType)
            {
                found = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == p_message);
            }

            return s_methods[(p_type, p_message)] = found;
        }

        /// <summary>Awake once, then OnEnable when the behaviour is enabled.</summary>
        internal static void Activate(Component p_component)
        {
            if (!(p_component is Behaviour behaviour)) return;
            if (!behaviour.Awoken)
            {
                behaviour.Awoken = true;
                Live.Add(behaviour);
                Send(behaviour, "Awake");
            }

            if (behaviour.enabled && !behaviour.IsDestroyed) Send(behaviour, "OnEnable");
        }

        /// <summary>Runs the activation or deactivation messages down the hierarchy, parents first.</summary>
        internal static void Propagate(GameObject p_gameObject, bool p_active)
        {
            foreach (var component in p_gameObject.Components.ToArray())
            {
                if (p_active)
                {
                    Activate(component);
                }
                else if (component is Behaviour behaviour && behaviour.Awoken)
                {
                    if (behaviour.enabled) Send(behaviour, "OnDisable");
                    (behaviour as MonoBehaviour)?.StopAllCoroutines();
                }
            }

            foreach (var child in p_gameObject.transform.Children.ToArray())
            {
                if (child.gameObject.activeSelf) Propagate(child.gameObject, p_active);
            }
        }

        internal static void Destroy(Component p_component, bool p_wasActive)
        {
            if (p_component is Behaviour behaviour)
            {
                if (p_wasActive && behaviour.Awoken && behaviour.enabled) Send(behaviour, "OnDisable");
                (behaviour as MonoBehaviour)?.StopAllCoroutines();
                if (behaviour.Awoken) Send(behaviour, "OnDestroy");
                Live.Remove(behaviour);
            }

            p_component.IsDestroyed = true;
        }
    }
}
