// Small working replacement for Zenject's SignalBus (Extenject, not served on NuGet). Signals are
// declared by type and optional identifier; firing or subscribing an undeclared signal throws and the
// Try forms don't; abstract fire also reaches the subscribers of the signal's declared interfaces;
// unsubscribing needs the same delegate. A scene container's own bus finds the project's declarations
// through its parent bus.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public enum SignalMissingHandlerResponses
    {
        Ignore,
        Throw,
        Warn
    }

    public class SignalBus
    {
        private sealed class Declaration
        {
            internal SignalMissingHandlerResponses MissingHandlerResponse;
            internal readonly List<(object Key, Action<object> Handler)> Subscriptions = new List<(object, Action<object>)>();
        }

        private readonly Dictionary<(Type, object), Declaration> _declarations = new Dictionary<(Type, object), Declaration>();
        private readonly SignalBus _parent;

        public SignalBus(DiContainer container) => _parent = container.Parent?.Resolve<SignalBus>();

        #region Declaration

        /// <summary>
        /// forceAsync and asyncTickPriority are ignored in this stub, so every handler runs
        /// synchronously inside the fire call. In Zenject, forceAsync defers handlers to a later
        /// tick ordered by priority.
        /// </summary>
        public void DeclareSignal<TSignal>(object identifier = null, SignalMissingHandlerResponses? missingHandlerResponse = null,
            bool? forceAsync = null, int? asyncTickPriority = null)
        {
            if (_declarations.ContainsKey((typeof(TSignal), identifier)))
                throw new ZenjectException($"Signal '{typeof(TSignal)}' with id '{identifier}' is already declared");

            _declarations[(typeof(TSignal), identifier)] = new Declaration
            {
                MissingHandlerResponse = missingHandlerResponse ?? SignalMissingHandlerResponses.Ignore
            };
        }

        public bool IsSignalDeclared<TSignal>() => IsSignalDeclared(typeof(TSignal), null);

        public bool IsSignalDeclared<TSignal>(object identifier) => IsSignalDeclared(typeof(TSignal), identifier);

        public bool IsSignalDeclared(Type signalType, object identifier) =>
            _declarations.ContainsKey((signalType, identifier)) || _parent != null && _parent.IsSignalDeclared(signalType, identifier);

        private Declaration Get(Type p_signalType, object p_identifier, bool p_required)
        {
            if (_declarations.TryGetValue((p_signalType, p_identifier), out var declaration)) return declaration;
            if (_parent != null || !p_required) return _parent?.Get(p_signalType, p_identifier, p_required);
            throw new ZenjectException($"Signal '{p_signalType}' with id '{p_identifier}' is not declared");
        }

        #endregion

        #region Fire

        public void Fire<TSignal>() => FireId<TSignal>(null);
        public void Fire<TSignal>(TSignal signal) => FireId(null, signal);
        public void FireId<TSignal>(object identifier) => Raise(typeof(TSignal), identifier, null, true, true);
        public void FireId<TSignal>(object identifier, TSignal signal) => Raise(typeof(TSignal), identifier, signal, false, true);

        public void TryFire<TSignal>() => TryFireId<TSignal>(null);
        public void TryFire<TSignal>(TSignal signal) => TryFireId(null, signal);
        public void TryFireId<TSignal>(object identifier) => Raise(typeof(TSignal), identifier, null, true, false);
        public void TryFireId<TSignal>(object identifier, TSignal signal) => Raise(typeof(TSignal), identifier, signal, false, false);

        public void AbstractFire<TSignal>(TSignal signal) => AbstractFireId(null, signal);

        /// <summary>Fires the signal's own type, then each of its interfaces that is declared.</summary>
        public void AbstractFireId<TSignal>(object identifier, TSignal signal)
        {
            Raise(typeof(TSignal), identifier, signal, false, true);
            foreach (var type in typeof(TSignal).GetInterfaces().Where(i => IsSignalDeclared(i, identifier)))
            {
                Raise(type, identifier, signal, false, true);
            }
        }

        private void Raise(Type p_signalType, object p_identifier, object p_signal, bool p_create, bool p_required)
        {
            var declaration = Get(p_signalType, p_identifier, p_required);
            if (declaration == null) return;
            if (p_create) p_signal = Activator.CreateInstance(p_signalType);

            if (declaration.Subscriptions.Count == 0)
            {
                var message = $"Fired signal '{p_signalType}' but no subscriptions found";
                if (declaration.MissingHandlerResponse == SignalMissingHandlerResponses.Throw) throw new ZenjectException(message);
                if (declaration.MissingHandlerResponse == SignalMissingHandlerResponses.Warn) Debug.LogWarning(message);
            }

            foreach (var (_, handler) in declaration.Subscriptions.ToArray()) handler(p_signal);
        }

        #endregion

        #region Subscriptions

        public void Subscribe<TSignal>(Action callback) => SubscribeId<TSignal>(null, callback);
        public void Subscribe<TSignal>(Action<TSignal> callback) => SubscribeId(null, callback);
        public void SubscribeId<TSignal>(object identifier, Action callback) => Add(typeof(TSignal), identifier, callback, _ => callback());
        public void SubscribeId<TSignal>(object identifier, Action<TSignal> callback) =>
            Add(typeof(TSignal), identifier, callback, s => callback((TSignal) s));

        public void Unsubscribe<TSignal>(Action callback) => UnsubscribeId<TSignal>(null, callback);
        public void Unsubscribe<TSignal>(Action<TSignal> callback) => UnsubscribeId(null, callback);
        public void UnsubscribeId<TSignal>(object identifier, Action callback) => Remove(typeof(TSignal), identifier, callback, true);
        public void UnsubscribeId<TSignal>(object identifier, Action<TSignal> callback) => Remove(typeof(TSignal), identifier, callback, true);

        public void TryUnsubscribe<TSignal>(Action callback) => TryUnsubscribeId<TSignal>(null, callback);
        public void TryUnsubscribe<TSignal>(Action<TSignal> callback) => TryUnsubscribeId(null, callback);
        public void TryUnsubscribeId<TSignal>(object identifier, Action callback) => Remove(typeof(TSignal), identifier, callback, false);
        public void TryUnsubscribeId<TSignal>(object identifier, Action<TSignal> callback) => Remove(typeof(TSignal), identifier, callback, false);

        private void Add(Type p_signalType, object p_identifier, object p_key, Action<object> p_handler)
        {
            var subscriptions = Get(p_signalType, p_identifier, true).Subscriptions;
            if (subscriptions.Any(s => Equals(s.Key, p_key)))
                throw new ZenjectException($"Callback is already subscribed to signal '{p_signalType}'");
            subscriptions.Add((p_key, p_handler));
        }

        private void Remove(Type p_signalType, object p_identifier, object p_key, bool p_required)
        {
            var subscriptions = Get(p_signalType, p_identifier, p_required)?.Subscriptions;
            var index = subscriptions?.FindIndex(s => Equals(s.Key, p_key)) ?? -1;
            if (index >= 0) subscriptions.RemoveAt(index);
            else if (p_required) throw new ZenjectException($"Callback is not subscribed to signal '{p_signalType}'");
        }

        #endregion
    }

    public class SignalBusInstaller : Installer<SignalBusInstaller>
    {
        public override void InstallBindings() => Container.Bind<SignalBus>().AsSingle();
    }
}
