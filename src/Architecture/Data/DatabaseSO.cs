/*
 * Base asset for a typed database: it holds an element array, a 16-bit database ID and a GameType,
 * and registers itself with a databases container. Lookups scan Elements linearly. On a miss they
 * either throw or return null, depending on p_throwError. The explicit IDatabase members forward
 * to the typed versions, so callers holding only the interface get the same results.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    public abstract class DatabaseSO<TElement> : SerializedScriptableObject, IDatabase where TElement : class, IDatabaseElement
    {
        [SerializeField, HideInInspector] private UshortID _databaseId;
        
        public abstract TElement[] Elements { get; set; }
        public UshortID DatabaseID
        {
            get => _databaseId;
            set => _databaseId = value;
        }

        [field: SerializeField]
        public GameType GameType { get; private set; }
        
        public IDatabasesContainer Container { get; private set; }
        
        #region IContainerElement Implementation
        
        /// <summary>
        /// Registers only once: a later call returns at once unless p_forceChange is true. A forced
        /// call adds this database to the new container but does not remove it from the previous
        /// one.
        /// </summary>
        public virtual void InitDatabase(IDatabasesContainer p_container, bool p_forceChange = false)
        {
            if (Container != null && !p_forceChange)
            {
                return;
            }
            
            Container = p_container;
            Container.AddElement(this);
        }

        #endregion

        /// <summary>
        /// The first match wins, so when names repeat, the earliest element in the array is
        /// returned.
        /// </summary>
        public virtual TElement GetElementByName(string p_name, bool p_throwError = true)
        {
            for (int i = 0; i < Elements.Length; i++)
            {
                if (Elements[i].ElementName == p_name)
                {
                    return Elements[i];
                }
            }

            if (p_throwError)
            {
                throw new NullReferenceException($"Database element of type: \"{typeof(TElement)}\" with name: \"{p_name}\" not found!");
            }

            return null;
        }
        
        public virtual TElement GetElementByID(uint p_elementID, bool p_throwError = true)
        {
            return GetElementByID(new UintID(p_elementID), p_throwError);
        }
        
        /// <summary>
        /// Compares whole 32-bit IDs, so 0x00120034 matches only an element whose ID is exactly
        /// that value.
        /// </summary>
        public virtual TElement GetElementByID(UintID p_elementID, bool p_throwError = true)
        {
            for (int i = 0; i < Elements.Length; i++)
            {
                if (Elements[i].ElementID == p_elementID)
                {
                    return Elements[i];
                }
            }

            if (p_throwError)
            {
                throw new NullReferenceException($"Database element of type: \"{typeof(TElement)}\" with ID: \"{p_elementID.ToHex()}\" not found!");
            }

            return null;
        }

        #region IDatabase Implementation
        
        /// <summary>
        /// This works because arrays implement IReadOnlyCollection, and the class constraint on
        /// TElement lets that covariant interface convert to IDatabaseElement.
        /// </summary>
        IReadOnlyCollection<IDatabaseElement> IDatabase.Elements => Elements;
        IDatabaseElement IDatabase.GetElementByName(string p_name, bool p_throwError) => GetElementByName(p_name, p_throwError);
        IDatabaseElement IDatabase.GetElementByID(uint p_elementID, bool p_throwError) => GetElementByID(p_elementID, p_throwError);
        IDatabaseElement IDatabase.GetElementByID(UintID p_elementID, bool p_throwError) => GetElementByID(p_elementID, p_throwError);

        #endregion
    }
}
