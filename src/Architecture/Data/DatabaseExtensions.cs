/*
 * Lets any database report its GameType, which is read from the high byte of the database's own
 * ID.
 */
namespace ElleLia.Core.Architecture.Data
{
    public static class DatabaseExtensions
    {
        public static GameType GetGameTypeFromID(this IDatabase p_database)
        {
            return DatabaseUtils.GetGameTypeFromID(p_database.DatabaseID);
        }
    }
}
