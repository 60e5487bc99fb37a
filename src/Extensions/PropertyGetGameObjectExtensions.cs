using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using GameCreator.Runtime.Common;

namespace ElleLia.Core.Extensions
{
    /// <summary>
    /// Reaches the object container behind a Game Creator game object property.
    /// </summary>
    public static class PropertyGetGameObjectExtensions
    {
        /// <summary>
        /// The container of the target's ObjectInstaller; null without a target or an installer.
        /// </summary>
        public static IObjectContainer GetContainer(this PropertyGetGameObject p_property, Args p_args)
        {
            var target = p_property.Get(p_args);

            if (target == null || !target.TryGetComponent(out ObjectInstaller installer))
            {
                return null;
            }

            return installer.ObjectContainer;
        }
    }
}
