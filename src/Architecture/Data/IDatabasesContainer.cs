namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Main container where all databases are stored and accessible.
    /// </summary>
    public interface IDatabasesContainer : IContainer<IDatabase>
    {
        /// <summary>
        /// Returns the databases of a specific type.
        /// </summary>
        /// <typeparam name="TDatabase">Type of the database.</typeparam>
        /// <param name="p_throwError">Determines if an exception should be thrown if the database is not found.</param>
        /// <returns>The databases of the specified type.</returns>
        TDatabase[] GetDatabasesOfType<TDatabase>(bool p_throwError = true) where TDatabase : class, IContainerElement<IDatabasesContainer>;

        /// <summary>
        /// Returns a database element by its ID within a specific database type.
        /// </summary>
        /// <typeparam name="TElement">Type of the database element.</typeparam>
        /// <param name="p_elementId">ID of the database element.</param>
        /// <param name="p_throwError">Determines if an exception should be thrown if the database element is not found.</param>
        TElement GetDatabaseElement<TElement>(UintID p_elementId, bool p_throwError = true) where TElement : class, IDatabaseElement;
        /// <summary>
        /// Returns a database element by its ID within a specific database type.
        /// </summary>
        /// <typeparam name="TElement">Type of the database element.</typeparam>
        /// <param name="p_elementId">ID of the database element.</param>
        /// <param name="p_throwError">Determines if an exception should be thrown if the database element is not found.</param>
        TElement GetDatabaseElement<TElement>(uint p_elementId, bool p_throwError = true) where TElement : class, IDatabaseElement;
    }
}
