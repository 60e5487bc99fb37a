using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;

namespace ElleLia.Core.Effects.Data
{
    /// <summary>
    /// Represent condition to be met and then allow damage to be applied.
    /// </summary>
    public interface ICondition
    {
        /// <summary>
        /// Triggered when any changes are made.
        /// </summary>
        event Action OnProcess;
        
        /// <summary>
        /// Triggered when condition is met.
        /// </summary>
        event Action OnMet;
        
        /// <summary>
        /// If condition is met - true.
        /// </summary>
        bool IsMet { get; }
        
        /// <summary>
        /// The most important condition for effect - when met, effect will be removed.
        /// </summary>
        bool KeyCondition { get; }
        
        /// <summary>
        /// Activates the condition and associates it with the given object container.
        /// </summary>
        void Activate(IObjectContainer p_container);
        /// <summary>
        /// Must be called on the same container that was passed to Activate, so the condition
        /// releases its hold on it.
        /// </summary>
        void Deactivate(IObjectContainer p_container);
        
        /// <summary>
        /// Save the condition from appropriate data template.
        /// </summary>
        void Save(ISaveRegisterController p_register);
        
        /// <summary>
        /// Load the condition from appropriate data template.
        /// </summary>
        void Load(ILoadRegisterController p_register);
        
        /// <summary>
        /// Creates a new instance of the ICondition interface.
        /// </summary>
        /// <returns>A new instance of the ICondition interface.</returns>
        ICondition Copy();
    }
}
