/*
 * Tracks, for each blocker interface T, whether any concrete blocker is currently active, using
 * signals received on a bus. AddBlocker<T> subscribes once per T. Each later signal records its
 * runtime type in T's list and sets or clears that type's bit in an int mask. IsBlocking<T>
 * reports true while any bit is set. It must be called after AddBlocker<T>, because an
 * unregistered T logs an error and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.SignalManager
{
    public abstract class BlockSignalManager<TBlockerType, TSignalBusType> : IBlockSignalManager<TBlockerType> where TBlockerType : ISignalBlocker where TSignalBusType : ISignalBus
    {
        /// <summary>
        /// For each blocker interface, the concrete signal types seen so far; a type's position in
        /// the list is its bit index in the mask.
        /// </summary>
        private readonly Dictionary<Type, List<Type>> _blockers;
        /// <summary>
        /// For each blocker interface, a mask with one bit per concrete type whose last signal
        /// reported active.
        /// </summary>
        private readonly Dictionary<Type, int> _activeBlockers;
        protected TSignalBusType SignalBus { get; }

        protected BlockSignalManager(TSignalBusType p_signalBus)
        {
            SignalBus = p_signalBus;
            _blockers = new Dictionary<Type, List<Type>>();
            _activeBlockers = new Dictionary<Type, int>();
        }

        /// <summary>
        /// Virtual, so a subclass can change how the callback is attached to the bus.
        /// </summary>
        protected virtual void SubscribeBlockerInterface<T>(Action<T> p_callback) where T : TBlockerType
        {
            SignalBus.Subscribe(p_callback);
        }
        
        public bool AddBlocker<T>() where T : TBlockerType
        {
            var blockerType = typeof(T);
            // Interface types report IsAbstract as true, so they skip this check.
            if (!blockerType.IsAbstract)
            {
                if (!typeof(T).GetTypeInfo().ImplementedInterfaces.Any(x => typeof(T).IsAssignableFrom(x)))
                {
                    Debug.Log($"Wrong blocker interface type!: {blockerType}");
                    return false;
                }
            }

            // A second AddBlocker for the same T does not subscribe again; when T's list exists,
            // CheckBlockerTypeMap logs and returns false.
            if (_blockers.ContainsKey(blockerType))
            {
                return CheckBlockerTypeMap(blockerType);
            }

            List<Type> subscribersList = new List<Type>();

            // Subscribes before the maps are filled; the callback passes the signal's runtime type
            // and its IsActive value.
            SubscribeBlockerInterface<T>(x => HandleBlockerFire<T>(x.GetType(), x.IsActive));

            if (!_blockers.TryAdd(blockerType, subscribersList) ||
                !_activeBlockers.TryAdd(blockerType, 0))
            {
                Debug.LogError($"Error occurred while adding blocker interface: {blockerType} to the maps");
                return false;
            }

            return true;
        }

        private bool CheckBlockerTypeMap(Type blockerType)
        {
            if (_blockers[blockerType] == null)
            {
                _blockers[blockerType] = new List<Type>();

                if (_activeBlockers.ContainsKey(blockerType))
                {
                    Debug.Log($"Blocker OnEnable: {blockerType} already has been added to blockers list!");
                    return false;
                }

                if (!_activeBlockers.TryAdd(blockerType, 0))
                {
                    Debug.LogError($"Error occurred while adding blocker interface: {blockerType} to the maps");
                    return false;
                }

                return true;
            }

            Debug.Log($"Blocker OnEnable: {blockerType} already has been added to blockers list!");

            return false;
        }

        private void HandleBlockerFire<T>(Type p_blockerType, bool p_value) where T : TBlockerType
        {
            var blockerType = typeof(T);
            UpdateSubscribersMap(p_blockerType, blockerType);
            UpdateBlockingValue(p_blockerType, p_value, blockerType);
        }

        private void UpdateSubscribersMap(Type p_blockerType, Type blockerType)
        {
            if (_blockers[blockerType] == null)
            {
                Debug.LogError($"Blocker typeof {blockerType} hasn't been added to the blockers map!");
            }

            if (!_blockers[blockerType].Contains(p_blockerType))
            {
                _blockers[blockerType].Add(p_blockerType);
            }
        }

        private void UpdateBlockingValue(Type p_blockerType, bool p_value, Type blockerType)
        {
            // UpdateSubscribersMap has already added the type, so the index is never -1. If type A
            // fires first it gets index 0, and type B gets index 1. A active gives mask 1, then B
            // active gives 3, and A inactive leaves 2, so IsBlocking stays true until B also
            // reports inactive.
            int index = _blockers[blockerType].IndexOf(p_blockerType);

            if (p_value)
            {
                int mask = 1 << index;
                _activeBlockers[blockerType] |= mask;
            }
            else
            {
                int mask = ~(1 << index);
                _activeBlockers[blockerType] &= mask;
            }
        }

        public bool IsBlocking<T>() where T : TBlockerType
        {
            Type blockerType = typeof(T);

            if (_activeBlockers.ContainsKey(blockerType))
            {
                return _activeBlockers[blockerType] != 0;
            }

            Debug.LogError($"Blocker OnEnable: {blockerType} hasn't been added to blockers list!");

            return false;
        }
    }
}
