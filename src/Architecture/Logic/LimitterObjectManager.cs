/*
 * Object-level manager that stores limiter flags as bits of one int. It reports IsLimited while
 * any bit is set and raises OnFlagsChanged on every Add or Remove.
 */
using System;
using ElleLia.Core.Architecture.Data;

namespace ElleLia.Core.Architecture.Logic
{
    public class LimitterObjectManager : LogicManager<IObjectContainer>, ILimitterObjectManager
    {
        #region Environment

        private int _flags;

        #endregion

        #region Properties

        public bool IsLimited
        {
            get => _flags != 0;
        }

        #endregion

        #region Events

        public event Action OnFlagsChanged;

        #endregion

        #region Constructor

        public LimitterObjectManager(IObjectContainer p_container) : base(p_container)
        {
        }

        #endregion

        #region Implementation of IDisposeElement

        public void DisposeElement()
        {
            // Drops every subscriber at once, so later flag changes notify no one.
            OnFlagsChanged = null;
        }

        #endregion

        #region Implementation of ILimitterObjectManager

        public void Add(ObjectLimitterFlags p_flag)
        {
            // Each flag value selects a bit: value 3 sets 1 << 3 = 8. Adding twice changes
            // nothing, and removing clears the bit even if it was never added; both still raise
            // the event. An int shift uses only the low five bits, so value 33 shares bit 1 with
            // value 1.
            _flags |= (1 << ((byte) p_flag));
            OnFlagsChanged?.Invoke();
        }

        public void Remove(ObjectLimitterFlags p_flag)
        {
            _flags &= ~(1 << ((byte) p_flag));
            OnFlagsChanged?.Invoke();
        }

        public bool Has(ObjectLimitterFlags p_flag) => (_flags & (1 << ((byte) p_flag))) != 0;

        #endregion
    }
}
