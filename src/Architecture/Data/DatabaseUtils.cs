/*
 * Maps a 16-bit database ID to a GameType by taking its high byte, so 0x0312 casts to GameType
 * value 3.
 */
namespace ElleLia.Core.Architecture.Data
{
    public static class DatabaseUtils
    {
        public static GameType GetGameTypeFromID(UshortID p_databaseId)
        {
            return (GameType)(p_databaseId.Byte1 & 0xFF);
        }
    }
}
