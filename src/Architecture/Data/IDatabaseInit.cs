namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Class that initializes the elements of the database.
    /// </summary>
    public interface IDatabaseInit
    {
        /// <summary>
        /// Runs once per database to prepare its elements before lookups by name or ID are made.
        /// </summary>
        void InitializeElements();
    }
}
