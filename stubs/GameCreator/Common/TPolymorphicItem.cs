// Stand-in for Game Creator 2's TPolymorphicItem<T> (GameCreator.Runtime.Common, not rebuilt): the base
// of the items a designer picks by type (conditions, instructions), with the title the editor shows.
using System;

namespace GameCreator.Runtime.Common
{
    [Serializable]
    public abstract class TPolymorphicItem<TType> where TType : TPolymorphicItem<TType>
    {
        /// <summary>The type's [Title], else the type's name.</summary>
        public virtual string Title
        {
            get
            {
                var attribute = (TitleAttribute) Attribute.GetCustomAttribute(GetType(), typeof(TitleAttribute));
                return attribute != null ? attribute.Title : GetType().Name;
            }
        }
    }
}
