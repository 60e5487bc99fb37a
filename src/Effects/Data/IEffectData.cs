using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;

namespace ElleLia.Core.Effects.Data
{
    /// <summary>
    /// Represents effect data to be applied to the object in appropriate scope.
    /// </summary>
    public interface IEffectData
    {
        /// <summary>
        /// Container in which the effect is applied.
        /// </summary>
        IObjectContainer Container { get; }
        
        /// <summary>
        /// Conditions as <see cref="ICondition"/> to be met to apply the damage.
        /// </summary>
        ICondition[] Conditions { get; }
        
        /// <summary>
        /// Type of the effect <see cref="AffectionType"/>.
        /// </summary>
        AffectionType AffectionType { get; }
        
        /// <summary>
        /// Saves <see cref="IEffectData"/> to the <see cref="ISaveRegisterController"/>.
        /// </summary>
        void Save(ISaveRegisterController p_register, EffectsDatabaseSO p_effectsDatabase);
        
        /// <summary>
        /// Loads <see cref="IEffectData"/> from the <see cref="ILoadRegisterController"/>.
        /// </summary>
        void Load(ILoadRegisterController p_register, EffectsDatabaseSO p_effectsDatabase, IProjectContainer p_container);
    }
}
