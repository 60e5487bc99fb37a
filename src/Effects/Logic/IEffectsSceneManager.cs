using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Save.Logic;
using UnityEngine;

namespace ElleLia.Core.Effects.Logic
{
    /// <summary>
    /// Manager that is responsible for managing effects in the scene.
    /// Manager contains all effect controllers and handle all effects in the scene.
    /// Manager consists of effect controllers, each controller is responsible for managing effects of one definition.
    /// </summary>
    public interface IEffectsSceneManager : ILogicManager<ISceneContainer>, IInitializeElement, IDisposeElement, ITickElement
    {
        /// <summary>
        /// Configuration of the effects in the scene.
        /// </summary>
        EffectsSceneConfigSO Config { get; }
        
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
        /// Add effect to the container with given conditions.
        /// </summary>
        /// <param name="p_container">Target container.</param>
        /// <param name="p_conditions">Array of conditions.</param>
        /// <param name="p_effectDefinition">Effect definition.</param>
        void AddEffect(IObjectContainer p_container, ICondition[] p_conditions, IEffectDefinition p_effectDefinition, IEffectParameters p_effectParameters);
        
        /// <summary>
        /// Remove effect from the container.
        /// </summary>
        /// <param name="p_container">Target container.</param>
        void RemoveEffect(IObjectContainer p_container, IEffectDefinition p_effectDefinition);
        
        /// <summary>
        /// Check if the container has the effect.
        /// </summary>
        /// <param name="p_container">Target container.</param>
        /// <returns>True if the container has the effect.</returns>
        bool HasEffect(IObjectContainer p_container, IEffectDefinition p_effectDefinition);
        
        /// <summary>
        /// Get effect from the container.
        /// </summary>
        /// <param name="p_container">Target container.</param>
        /// <returns>Effect instance.</returns>
        IEffectData GetEffect(IObjectContainer p_container, IEffectDefinition p_effectDefinition);
        
        /// <summary>
        /// Get all effects from the container.
        /// </summary>
        /// <param name="p_container">Target container.</param>
        /// <returns>Array of effects.</returns>
        IEffectData[] GetEffects(IObjectContainer p_container);
        
        /// <summary>
        /// Adds a custom effects conroller.
        /// </summary>
        /// <param name="p_effectsController"></param>
        void AddEffectsController(IEffectsController p_effectsController);
        
        /// <summary>
        /// Removes an effects controller.
        /// </summary>
        /// <param name="p_effectsController"></param>
        void RemoveEffectsController(IEffectsController p_effectsController);
        
        /// <summary>
        /// Gets an effect controller for the given effect definition.
        /// </summary>
        IEffectsController GetEffectsController(IEffectDefinition p_effectDefinition);
    }
}
