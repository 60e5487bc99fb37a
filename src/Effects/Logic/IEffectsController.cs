using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Save.Logic;

namespace ElleLia.Core.Effects.Logic
{
    /// <summary>
    /// Represents an arguments that are passed to events in scene scope.
    /// </summary>
    public struct EffectArgs
    {
        /// <summary>
        /// The controller that raised the event, so one handler can serve several effect types.
        /// </summary>
        public IEffectsController Controller;
        public IEffectData Data;
    }
    
    /// <summary>
    /// Singleton instance responsible for handling effects processing in this scene for given effect definition.
    /// </summary>
    public interface IEffectsController
    {
        /// <summary>
        /// One controller exists per definition. The scene manager looks controllers up by it.
        /// </summary>
        IEffectDefinition Definition { get; }
        
        /// <summary>
        /// Triggered when an effect is added.
        /// </summary>
        event Action<EffectArgs> OnEffectAdded;
        
        /// <summary>
        /// Triggered when an effect is removed.
        /// </summary>
        event Action<EffectArgs> OnEffectRemoved;
        
        /// <summary>
        /// Triggered when an effect is removed and added in the same time.
        /// </summary>
        event Action<EffectArgs> OnEffectOverriden;
        
        /// <summary>
        /// Creates an effect data using the given parameters.
        /// </summary>
        IEffectData CreateEffectData(IObjectContainer p_container, ICondition[] p_conditions, IEffectParameters p_effectParameters);
        
        /// <summary>
        /// Adds an effect data to the controller.
        /// </summary>
        void AddEffectData(IEffectData p_data);
        
        /// <summary>
        /// Removes an effect data from the controller.
        /// </summary>
        void RemoveEffectData(IEffectData p_data);

        /// <summary>
        /// Gets the effect data for the given object container.
        /// </summary>
        IEffectData GetEffectData(IObjectContainer p_container);
        
        /// <summary>
        /// Cleans the controller.
        /// </summary>
        void Dispose();
        
        /// <summary>
        /// Updates the controller.
        /// </summary>
        void Update(float p_deltaTime);
        
        /// <summary>
        /// Saves the effects data to the register.
        /// </summary>
        void Save(ISaveRegisterController p_register, EffectsDatabaseSO p_effectsDatabase);
        
        /// <summary>
        /// Loads the effects data from the register.
        /// </summary>
        void Load(ILoadRegisterController p_register, EffectsDatabaseSO p_effectsDatabase, IProjectContainer p_container);
    }
}
