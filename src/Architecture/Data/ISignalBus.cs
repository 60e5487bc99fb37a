/*
 * Declares a signal bus keyed by signal type and an optional identifier object. Signals are
 * declared, checked, fired and subscribed to through the same type parameter. Id variants add the
 * identifier, and Try variants sit alongside the plain fire and unsubscribe calls.
 */
using System;
using Zenject;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// General interface of the signal bus.
    /// </summary>
    public interface ISignalBus
    {
        /// <summary>
        /// The parameterless AbstractFire has a new() constraint, so the bus can construct the
        /// signal instance itself instead of receiving one.
        /// </summary>
        void AbstractFire<TSignal>() where TSignal : ISignal, new();
        void AbstractFire<TSignal>(TSignal p_signal) where TSignal : ISignal;
        void AbstractFireId<TSignal>(object p_identifier, TSignal p_signal) where TSignal : ISignal;
        void FireId<TSignal>(object p_identifier, TSignal p_signal) where TSignal : ISignal;
        void Fire<TSignal>(TSignal p_signal) where TSignal : ISignal;
        void FireId<TSignal>(object p_identifier) where TSignal : ISignal;
        void Fire<TSignal>() where TSignal : ISignal;
        /// <summary>
        /// Declaration checks come in three forms: by type alone, by type plus identifier, and a
        /// non-generic Type form for callers that only hold a runtime type.
        /// </summary>
        bool IsSignalDeclared<TSignal>() where TSignal : ISignal;
        bool IsSignalDeclared<TSignal>(object p_identifier) where TSignal : ISignal;
        bool IsSignalDeclared(Type p_signalType, object p_identifier);
        /// <summary>
        /// All four optional settings default to null, so callers pass only the ones they need;
        /// SignalMissingHandlerResponses is a Zenject type.
        /// </summary>
        void DeclareSignal<TSignal>(object p_identifier = null, SignalMissingHandlerResponses? p_missingHandlerResponse = null, bool? p_forceAsync = null, int? p_asyncTickPriority = null) where TSignal : ISignal;
        void TryFireId<TSignal>(object p_identifier, TSignal p_signal) where TSignal : ISignal;
        void TryFire<TSignal>(TSignal p_signal) where TSignal : ISignal;
        void TryFireId<TSignal>(object p_identifier) where TSignal : ISignal;
        void TryFire<TSignal>() where TSignal : ISignal;
        /// <summary>
        /// Callbacks are either a parameterless Action or an Action&lt;TSignal&gt; that receives
        /// the fired signal, and each form has matching Unsubscribe and TryUnsubscribe overloads.
        /// </summary>
        void SubscribeId<TSignal>(object p_identifier, Action p_callback) where TSignal : ISignal;
        void Subscribe<TSignal>(Action p_callback) where TSignal : ISignal;
        void SubscribeId<TSignal>(object p_identifier, Action<TSignal> p_callback) where TSignal : ISignal;
        void Subscribe<TSignal>(Action<TSignal> p_callback) where TSignal : ISignal;
        void UnsubscribeId<TSignal>(object p_identifier, Action p_callback) where TSignal : ISignal;
        void Unsubscribe<TSignal>(Action p_callback) where TSignal : ISignal;
        void UnsubscribeId<TSignal>(object p_identifier, Action<TSignal> p_callback) where TSignal : ISignal;
        void Unsubscribe<TSignal>(Action<TSignal> p_callback) where TSignal : ISignal;
        void TryUnsubscribeId<TSignal>(object p_identifier, Action p_callback) where TSignal : ISignal;
        void TryUnsubscribe<TSignal>(Action p_callback) where TSignal : ISignal;
        void TryUnsubscribeId<TSignal>(object p_identifier, Action<TSignal> p_callback) where TSignal : ISignal;
        void TryUnsubscribe<TSignal>(Action<TSignal> callback) where TSignal : ISignal;
    }
}
