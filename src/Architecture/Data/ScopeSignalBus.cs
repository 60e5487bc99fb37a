/*
 * Forwards every signal-bus operation to one wrapped Zenject SignalBus and narrows the generic
 * signal type to TScopeSignal. This lets the project, scene and object buses share one
 * implementation and differ only in which signal family they accept. Public members carry the
 * scope constraint, and a second set of explicit ISignalBus members serves calls made through the
 * interface. The constructor sets the wrapped bus, and only the protected property can replace it;
 * ObjectSignalBus, ProjectSignalBus and SceneSignalBus expose that property as a write-once public
 * setter.
 */
using System;
using Zenject;

namespace ElleLia.Core.Architecture.Data
{
    public abstract class ScopeSignalBus<TScopeSignal> : ISignalBus where TScopeSignal : ISignal
    {
        #region Variables

        /// <summary>
        /// Every member, public or explicit, dereferences this field, so each call throws
        /// NullReferenceException while it is null.
        /// </summary>
        private SignalBus _signalBus;

        #endregion

        #region Properties

        /// <summary>
        /// No checks are made here; the derived classes' public setters are what block
        /// reassignment.
        /// </summary>
        protected SignalBus SignalBus
        {
            get { return _signalBus; }
            set { _signalBus = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the argument as given. Passing null leaves the bus unset, so a derived write-once
        /// setter can still fill it in later.
        /// </summary>
        protected ScopeSignalBus(SignalBus p_signalBus)
        {
            _signalBus = p_signalBus;
        }

        #endregion

        #region Implementation of ISignalBus

        /// <summary>
        /// Each public member forwards unchanged to the SignalBus method of the same name and adds
        /// only the TScopeSignal constraint. Example: on a bus built with IProjectSignal, a call
        /// naming a signal type that does not implement IProjectSignal fails to compile.
        /// </summary>
        public bool IsSignalDeclared<TSignal>() where TSignal : TScopeSignal => _signalBus.IsSignalDeclared<TSignal>();

        public bool IsSignalDeclared<TSignal>(object p_identifier) where TSignal : TScopeSignal =>
            _signalBus.IsSignalDeclared<TSignal>(p_identifier);

        /// <summary>
        /// The Type-based overload has no generic parameter to constrain, so any signal type can be
        /// queried here.
        /// </summary>
        public bool IsSignalDeclared(Type p_signalType, object p_identifier) =>
            _signalBus.IsSignalDeclared(p_signalType, p_identifier);

        /// <summary>
        /// The nullable options pass through as given, so null leaves each choice to the wrapped
        /// bus.
        /// </summary>
        public void DeclareSignal<TSignal>(object p_identifier = null,
            SignalMissingHandlerResponses? p_missingHandlerResponse = null,
            bool? p_forceAsync = null,
            int? p_asyncTickPriority = null) where TSignal : TScopeSignal =>
            _signalBus.DeclareSignal<TSignal>(p_identifier, p_missingHandlerResponse, p_forceAsync,
                p_asyncTickPriority);

        /// <summary>
        /// The parameterless form creates the signal with new() and goes through the instance
        /// overload to AbstractFireId with a null identifier. All three overloads therefore end in
        /// the same wrapped call.
        /// </summary>
        public void AbstractFire<TSignal>() where TSignal : TScopeSignal, new() =>
            AbstractFire<TSignal>(new TSignal());

        public void AbstractFire<TSignal>(TSignal p_signal) where TSignal : TScopeSignal =>
            AbstractFireId<TSignal>(null, p_signal);

        public void AbstractFireId<TSignal>(object p_identifier, TSignal p_signal) where TSignal : TScopeSignal =>
            _signalBus.AbstractFireId<TSignal>(p_identifier, p_signal);

        /// <summary>
        /// Fire and FireId map one-to-one onto SignalBus's Fire and FireId, and the Try forms below
        /// map onto its TryFire and TryFireId. Any difference between the strict and Try behaviour
        /// comes from the wrapped bus.
        /// </summary>
        public void FireId<TSignal>(object p_identifier, TSignal p_signal) where TSignal : TScopeSignal =>
            _signalBus.FireId<TSignal>(p_identifier, p_signal);

        public void Fire<TSignal>(TSignal p_signal) where TSignal : TScopeSignal => _signalBus.Fire<TSignal>(p_signal);

        public void FireId<TSignal>(object p_identifier) where TSignal : TScopeSignal =>
            _signalBus.FireId<TSignal>(p_identifier);

        public void Fire<TSignal>() where TSignal : TScopeSignal => _signalBus.Fire<TSignal>();

        public void TryFireId<TSignal>(object p_identifier, TSignal p_signal) where TSignal : TScopeSignal =>
            _signalBus.TryFireId<TSignal>(p_identifier, p_signal);

        public void TryFire<TSignal>(TSignal p_signal) where TSignal : TScopeSignal =>
            _signalBus.TryFire<TSignal>(p_signal);

        public void TryFireId<TSignal>(object p_identifier) where TSignal : TScopeSignal =>
            _signalBus.TryFireId<TSignal>(p_identifier);

        public void TryFire<TSignal>() where TSignal : TScopeSignal => _signalBus.TryFire<TSignal>();

        /// <summary>
        /// Subscriptions are stored by the wrapped SignalBus, not by this wrapper. Replacing the
        /// bus through the setter therefore leaves earlier subscriptions on the old bus.
        /// </summary>
        public void SubscribeId<TSignal>(object p_identifier, Action p_callback) where TSignal : TScopeSignal =>
            _signalBus.SubscribeId<TSignal>(p_identifier, p_callback);

        public void Subscribe<TSignal>(Action p_callback) where TSignal : TScopeSignal =>
            _signalBus.Subscribe<TSignal>(p_callback);

        public void SubscribeId<TSignal>(object p_identifier, Action<TSignal> p_callback) where TSignal : TScopeSignal =>
            _signalBus.SubscribeId<TSignal>(p_identifier, p_callback);

        public void Subscribe<TSignal>(Action<TSignal> p_callback) where TSignal : TScopeSignal =>
            _signalBus.Subscribe<TSignal>(p_callback);

        /// <summary>
        /// An unsubscribe must use the same delegate shape it was subscribed with, Action or
        /// Action&lt;TSignal&gt;, because the two overload families are forwarded to separate
        /// SignalBus methods.
        /// </summary>
        public void UnsubscribeId<TSignal>(object p_identifier, Action p_callback) where TSignal : TScopeSignal =>
            _signalBus.UnsubscribeId<TSignal>(p_identifier, p_callback);

        public void Unsubscribe<TSignal>(Action p_callback) where TSignal : TScopeSignal =>
            _signalBus.Unsubscribe<TSignal>(p_callback);

        public void
            UnsubscribeId<TSignal>(object p_identifier, Action<TSignal> p_callback) where TSignal : TScopeSignal =>
            _signalBus.UnsubscribeId<TSignal>(p_identifier, p_callback);

        public void Unsubscribe<TSignal>(Action<TSignal> p_callback) where TSignal : TScopeSignal =>
            _signalBus.Unsubscribe<TSignal>(p_callback);

        public void TryUnsubscribeId<TSignal>(object p_identifier, Action p_callback) where TSignal : TScopeSignal =>
            _signalBus.TryUnsubscribeId<TSignal>(p_identifier, p_callback);

        public void TryUnsubscribe<TSignal>(Action p_callback) where TSignal : TScopeSignal =>
            _signalBus.TryUnsubscribe<TSignal>(p_callback);

        public void TryUnsubscribeId<TSignal>(object p_identifier, Action<TSignal> p_callback) where TSignal : TScopeSignal =>
            _signalBus.TryUnsubscribeId<TSignal>(p_identifier, p_callback);

        public void TryUnsubscribe<TSignal>(Action<TSignal> callback) where TSignal : TScopeSignal =>
            _signalBus.TryUnsubscribe<TSignal>(callback);

        /// <summary>
        /// Explicit ISignalBus members repeat the forwarding for calls made through the interface.
        /// They take the interface's constraints, not TScopeSignal, so code holding only an
        /// ISignalBus can use signal types outside this scope.
        /// </summary>
        bool ISignalBus.IsSignalDeclared<TSignal>() => _signalBus.IsSignalDeclared<TSignal>();

        bool ISignalBus.IsSignalDeclared<TSignal>(object p_identifier) => _signalBus.IsSignalDeclared<TSignal>(p_identifier);

        bool ISignalBus.IsSignalDeclared(Type p_signalType, object p_identifier) =>
            _signalBus.IsSignalDeclared(p_signalType, p_identifier);

        void ISignalBus.DeclareSignal<TSignal>(object p_identifier, SignalMissingHandlerResponses? p_missingHandlerResponse, bool? p_forceAsync, int? p_asyncTickPriority) =>
            _signalBus.DeclareSignal<TSignal>(p_identifier, p_missingHandlerResponse, p_forceAsync, p_asyncTickPriority);

        /// <summary>
        /// This form passes the new signal straight to SignalBus.AbstractFire. The public
        /// parameterless form instead reaches AbstractFireId with a null identifier.
        /// </summary>
        void ISignalBus.AbstractFire<TSignal>() => _signalBus.AbstractFire<TSignal>(new TSignal());

        void ISignalBus.AbstractFire<TSignal>(TSignal p_signal) => _signalBus.AbstractFireId<TSignal>(null, p_signal);

        void ISignalBus.AbstractFireId<TSignal>(object p_identifier, TSignal p_signal) =>
            _signalBus.AbstractFireId<TSignal>(p_identifier, p_signal);

        void ISignalBus.FireId<TSignal>(object p_identifier, TSignal p_signal) => _signalBus.FireId<TSignal>(p_identifier, p_signal);

        void ISignalBus.Fire<TSignal>(TSignal p_signal) => _signalBus.Fire<TSignal>(p_signal);

        void ISignalBus.FireId<TSignal>(object p_identifier) => _signalBus.FireId<TSignal>(p_identifier);

        void ISignalBus.Fire<TSignal>() => _signalBus.Fire<TSignal>();

        void ISignalBus.TryFireId<TSignal>(object p_identifier, TSignal p_signal) =>
            _signalBus.TryFireId<TSignal>(p_identifier, p_signal);

        void ISignalBus.TryFire<TSignal>(TSignal p_signal) => _signalBus.TryFire<TSignal>(p_signal);

        void ISignalBus.TryFireId<TSignal>(object p_identifier) => _signalBus.TryFireId<TSignal>(p_identifier);

        void ISignalBus.TryFire<TSignal>() => _signalBus.TryFire<TSignal>();

        void ISignalBus.SubscribeId<TSignal>(object p_identifier, Action p_callback) =>
            _signalBus.SubscribeId<TSignal>(p_identifier, p_callback);

        void ISignalBus.Subscribe<TSignal>(Action p_callback) => _signalBus.Subscribe<TSignal>(p_callback);

        void ISignalBus.SubscribeId<TSignal>(object p_identifier, Action<TSignal> p_callback) =>
            _signalBus.SubscribeId<TSignal>(p_identifier, p_callback);

        void ISignalBus.Subscribe<TSignal>(Action<TSignal> p_callback) => _signalBus.Subscribe<TSignal>(p_callback);

        void ISignalBus.UnsubscribeId<TSignal>(object p_identifier, Action p_callback) =>
            _signalBus.UnsubscribeId<TSignal>(p_identifier, p_callback);

        void ISignalBus.Unsubscribe<TSignal>(Action p_callback) => _signalBus.Unsubscribe<TSignal>(p_callback);

        void ISignalBus.UnsubscribeId<TSignal>(object p_identifier, Action<TSignal> p_callback) =>
            _signalBus.UnsubscribeId<TSignal>(p_identifier, p_callback);

        void ISignalBus.Unsubscribe<TSignal>(Action<TSignal> p_callback) => _signalBus.Unsubscribe<TSignal>(p_callback);

        void ISignalBus.TryUnsubscribeId<TSignal>(object p_identifier, Action p_callback) =>
            _signalBus.TryUnsubscribeId<TSignal>(p_identifier, p_callback);

        void ISignalBus.TryUnsubscribe<TSignal>(Action p_callback) => _signalBus.TryUnsubscribe<TSignal>(p_callback);

        void ISignalBus.TryUnsubscribeId<TSignal>(object p_identifier, Action<TSignal> p_callback) =>
            _signalBus.TryUnsubscribeId<TSignal>(p_identifier, p_callback);

        void ISignalBus.TryUnsubscribe<TSignal>(Action<TSignal> callback) => _signalBus.TryUnsubscribe<TSignal>(callback);

        #endregion
    }
}
