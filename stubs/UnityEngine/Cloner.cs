// Part of the Unity engine stand-in (not rebuilt): what Object.Instantiate does. A GameObject is cloned
// with its children and components; their serialized fields (public, [SerializeField],
// [SerializeReference]) are copied, lists, arrays and [Serializable] classes deeply, and references to
// objects inside the cloned hierarchy point at the clones. Awake and OnEnable run once all is built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly object Skip = new object();

        internal static Object Clone(Object p_original)
        {
            switch (p_original)
            {
                case GameObject go:
                    return CloneGameObject(go);
                case Component component:
                    var cloneRoot = CloneGameObject(component.gameObject);
                    var index = component.gameObject.Components.ToList().IndexOf(component);
                    return cloneRoot.Components.ElementAt(index);
                case ScriptableObject asset:
                    var copy = (ScriptableObject) Activator.CreateInstance(asset.GetType(), true);
                    CopyFields(asset, copy, new Dictionary<Object, Object>());
                    copy.name = asset.name + "(Clone)";
                    copy.Wake();
                    return copy;
                default:
                    // Unity's Instantiate clones any Object, including a material or a mesh, but
                    // this stub clones only GameObjects, components and ScriptableObjects and
                    // throws for any other type.
                    throw new ArgumentException($"Cannot instantiate {p_original}");
            }
        }

        private static GameObject CloneGameObject(GameObject p_original)
        {
            var map = new Dictionary<Object, Object>();
            var clone = new GameObject(p_original.name + "(Clone)");
            clone.SetActive(false);
            var pairs = new List<(Component, Component)>();
            BuildTree(p_original, clone, map, pairs);

            foreach (var (original, copy) in pairs) CopyFields(original, copy, map);

            clone.SetActive(p_original.activeSelf);
            return clone;
        }

        private static void BuildTree(GameObject p_original, GameObject p_clone, Dictionary<Object, Object> p_map,
            List<(Component, Component)> p_pairs)
        {
            p_map[p_original] = p_clone;
            p_clone.tag = p_original.tag;
            p_clone.layer = p_original.layer;

            foreach (var component in p_original.Components)
            {
                Component copy;
                if (component is Transform)
                {
                    copy = p_clone.AddComponent(component.GetType());
                    var t = (Transform) copy;
                    t.localPosition = component.transform.localPosition;
                    t.localRotation = component.transform.localRotation;
                    t.localScale = component.transform.localScale;
                    if (component is RectTransform rect) ((RectTransform) t).CopyLayout(rect);
                }
                else
                {
                    copy = (Component) Activator.CreateInstance(component.GetType(), true);
                    p_clone.AddClonedComponent(copy);
                    if (component is Behaviour behaviour) ((Behaviour) copy).enabled = behaviour.enabled;
                }

                p_map[component] = copy;
                p_pairs.Add((component, copy));
            }

            foreach (var child in p_original.transform.Children)
            {
                var childClone = new GameObject(child.gameObject.name);
                childClone.transform.SetParent(p_clone.transform, false);
                childClone.SetActive(child.gameObject.activeSelf);
                BuildTree(child.gameObject, childClone, p_map, p_pairs);
            }
        }

        private static void CopyFields(object p_original, object p_copy, Dictionary<Object, Object> p_map)
        {
            for (var type = p_original.GetType(); type != null && !EngineBases.Contains(type); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(field)) continue;
                    var value = CloneValue(field.GetValue(p_original), p_map);
                    if (value != Skip) field.SetValue(p_copy, value);
                }
            }
        }

        /// <summary>The engine's own base classes, whose fields are engine state, not serialized data.</summary>
        private static readonly HashSet<Type> EngineBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject),
            typeof(Transform), typeof(RectTransform)
        };

        private static bool IsSerialized(FieldInfo p_field)
        {
            if (p_field.IsInitOnly || p_field.IsNotSerialized) return false;
            return p_field.IsPublic || p_field.GetCustomAttributes(true).Any(a =>
                a is SerializeField || a is SerializeReference || a.GetType().Name == "OdinSerializeAttribute");
        }

        private static object CloneValue(object p_value, Dictionary<Object, Object> p_map)
        {
            switch (p_value)
            {
                // Here null stays null, and a class value keeps its runtime subclass. Unity's
                // serializer differs: it gives a plain [Serializable] class field without
                // [SerializeReference] a new instance of the field's declared type.
                case null:
                    return null;
                case Object unityObject:
                    return p_map.TryGetValue(unityObject, out var mapped) ? mapped : unityObject;
                case string _:
                    return p_value;
                // Arrays and lists nested in one another are copied here element by element, but
                // Unity's serializer does not keep such nested collections at all.
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++) arrayCopy.SetValue(Fallback(CloneValue(array.GetValue(i), p_map), array.GetValue(i)), i);
                    return arrayCopy;
            }

            var type = p_value.GetType();
            if (type.IsPrimitive || type.IsEnum || type == typeof(decimal)) return p_value;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var listCopy = (IList) Activator.CreateInstance(type);
                foreach (var item in (IList) p_value) listCopy.Add(Fallback(CloneValue(item, p_map), item));
                return listCopy;
            }

            if (!type.IsSerializable) return type.IsValueType ? p_value : Skip;
            // As the engine's serializer does, a class without a parameterless constructor is made without one.
            var copy = type.IsValueType ? p_value
                : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : FormatterServices.GetUninitializedObject(type);
            CopyFields(p_value, copy, p_map);
            return copy;
        }

        private static object Fallback(object p_clone, object p_original) => p_clone == Skip ? p_original : p_clone;
    }
}
