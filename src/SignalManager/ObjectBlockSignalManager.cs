/*
 * Binds the generic blocker tracking to IObjectSignalBlocker signals on an ObjectSignalBus, adding
 * no behavior of its own.
 */
using ElleLia.Core.Architecture.Data;

namespace ElleLia.Core.SignalManager
{
    public sealed class ObjectBlockSignalManager : BlockSignalManager<IObjectSignalBlocker, ObjectSignalBus>,
        IObjectBlockingSignalManager
    {
        public ObjectBlockSignalManager(ObjectSignalBus p_signalBus) : base(p_signalBus)
        {
            
        }
    }
}
