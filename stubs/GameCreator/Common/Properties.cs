// Stand-in for Game Creator 2's property getters (GameCreator.Runtime.Common, not rebuilt): a field of
// type PropertyGetGameObject holds one getter (a PropertyTypeGetGameObject subclass, such as
// GetGameObjectSelf) and Get(Args) asks it for the object.
using System;
using UnityEngine;

namespace GameCreator.Runtime.Common
{
    /// <summary>One way of getting a value from the args.</summary>
    [Serializable]
    public abstract class TPropertyTypeGet<TValue>
    {
        public abstract TValue Get(Args args);
    }

    /// <summary>Holds one getter; Get gives its value, or the default when it holds none.</summary>
    [Serializable]
    public abstract class TPropertyGet<TType, TValue> where TType : TPropertyTypeGet<TValue>
    {
        [SerializeReference] private TType _property;

        protected TPropertyGet(TType property) => _property = property;

        public TValue Get(Args args) => _property != null ? _property.Get(args) : default;

        /// <summary>The getter's text, as src prints it in titles.</summary>
        public override string ToString() => _property != null ? _property.ToString() : "(none)";
    }

    [Serializable]
    public abstract class PropertyTypeGetGameObject : TPropertyTypeGet<GameObject>
    {
    }

    [Serializable]
    public class PropertyGetGameObject : TPropertyGet<PropertyTypeGetGameObject, GameObject>
    {
        /// <summary>Holds no getter: Get gives null.</summary>
        public PropertyGetGameObject() : base(null)
        {
        }

        public PropertyGetGameObject(PropertyTypeGetGameObject property) : base(property)
        {
        }
    }

    /// <summary>Gets Args.Self.</summary>
    [Serializable]
    public class GetGameObjectSelf : PropertyTypeGetGameObject
    {
        public override GameObject Get(Args args) => args?.Self;

        public static PropertyGetGameObject Create() => new PropertyGetGameObject(new GetGameObjectSelf());

        public override string ToString() => "Self";
    }
}
