/*
 * Holds the registered databases and resolves an element from its 32-bit ID alone. The high 16
 * bits of the element ID select the database, and that database then finds the element by the full
 * ID. Databases join through their own InitDatabase, which calls AddElement. The HashSet keeps a
 * database that is added twice only once.
 */
using System.Collections.Generic;
using System.Linq;
using ElleLia.Helpers;

namespace ElleLia.Core.Architecture.Data
{
    public class DatabasesContainer : IDatabasesContainer
    {
        #region IContainer Implementation

        public HashSet<IDatabase> Elements { get; } = new ();
        IReadOnlyCollection<IContainerElement> IContainer.Elements => Elements;
        public bool AddElement(IDatabase p_element) => Elements.Add(p_element);
        public bool RemoveElement(IDatabase p_element) => Elements.Remove(p_element);
        
        public TDatabase GetElement<TDatabase>(bool p_throwError = true) where TDatabase : class, IDatabase
            => ValueGetter.GetItem<TDatabase>(Elements, p_throwError);

        public TDatabase[] GetElements<TDatabase>(bool p_throwError = true) where TDatabase : class, IDatabase
            => ValueGetter.GetItems<TDatabase>(Elements, p_throwError);

        #endregion

        #region IDatabasesContainer Implementation

        public TDatabase[] GetDatabasesOfType<TDatabase>(bool p_throwError = true) 
            where TDatabase : class, IContainerElement<IDatabasesContainer>
        {
            return ValueGetter.GetItems<TDatabase>(Elements, p_throwError);
        }

        public TElement GetDatabaseElement<TElement>(UintID p_elementId, bool p_throwError = true) 
            where TElement : class, IDatabaseElement
        {
            // For example, element ID 0x00120034 yields database ID 0x0012.
            UshortID databaseID = p_elementId.GetUshortID();
            
            // Scans the set linearly; if several databases share an ID, the first one the set
            // enumerates is used.
            IDatabase db = Elements.FirstOrDefault(x => x.DatabaseID == databaseID);

            if (db == null)
            {
                if (p_throwError)
                {
                    throw new System.NullReferenceException($"Database with ID: {databaseID.ToHex()} is not in databases container!");
                }

                return null;
            }
            
            // p_throwError is passed on, so a missing element may throw inside the database's own
            // lookup. The as-cast yields null when the element exists but has another type.
            TElement element = db.GetElementByID(p_elementId, p_throwError) as TElement;

            if (element == null)
            {
                if (p_throwError)
                {
                    throw new System.InvalidCastException( $"Element with ID: {p_elementId.ToHex()} is not of type: {typeof(TElement)}");
                }

                return null;
            }
            
            return element;
        }

        #endregion
        
        /// <summary>
        /// Convenience overload that wraps the raw number in a UintID before the lookup.
        /// </summary>
        public TElement GetDatabaseElement<TElement>(uint p_elementId, bool p_throwError = true) where TElement : class, IDatabaseElement
        {
            return GetDatabaseElement<TElement>(new UintID(p_elementId), p_throwError);
        }
    }
}
