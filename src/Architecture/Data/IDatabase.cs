/*
 * Declares a database that holds an ID, a game type and a read-only set of elements, is bound to a
 * databases container through InitDatabase, and is searched by element name or ID.
 */
namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Database with predefined types of objects data.
    /// </summary>
    public interface IDatabase : IContainerElement<IDatabasesContainer>
    {
        UshortID DatabaseID { get; set; }
        GameType GameType { get; }
        System.Collections.Generic.IReadOnlyCollection<IDatabaseElement> Elements { get; }

        void InitDatabase(IDatabasesContainer p_container, bool p_forceChange = false);

        IDatabaseElement GetElementByName(string p_name, bool p_throwError = true);
        /// <summary>
        /// ID lookups accept either the UintID wrapper or a raw uint.
        /// </summary>
        IDatabaseElement GetElementByID(UintID p_elementID, bool p_throwError = true);
        IDatabaseElement GetElementByID(uint p_elementID, bool p_throwError = true);
    }
}
