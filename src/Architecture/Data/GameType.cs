/*
 * Byte-backed enum whose members carry explicit values, so their numbers stay fixed if the members
 * are reordered.
 */
namespace ElleLia.Core.Architecture.Data
{
    public enum GameType : byte
    {
        Vanilla = 0,
        DLC1 = 1,
        DLC2 = 2,
        DLC3 = 3
    }
}
