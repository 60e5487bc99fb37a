/*
 * Registers blockers by type and reports whether a blocker of a given type is blocking.
 */
namespace ElleLia.Core.Architecture.Data
{
    public interface IBlockSignalManager<in TBlockerType> where TBlockerType : ISignalBlocker
    {
        public bool AddBlocker<T>() where T : TBlockerType;
        public bool IsBlocking<T>() where T : TBlockerType;
    }
}
