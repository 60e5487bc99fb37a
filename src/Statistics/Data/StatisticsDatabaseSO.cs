/*
 * Database asset of statistic definitions that adds typed lookups on top of the base ID lookup.
 */
using System;
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    [Serializable]
    [CreateAssetMenu(menuName = "Core/Statistics/Statistics Database")]
    public class StatisticsDatabaseSO : DatabaseSO<StatisticsDatabaseElementSO>
    {
        /// <summary>
        /// Serialized through its backing field and hidden from the default inspector.
        /// </summary>
        [field: SerializeField]
        [field: HideInInspector]
        public override StatisticsDatabaseElementSO[] Elements { get; set; }
        
        
        /// <summary>
        /// Combines the base lookup with a type test. With p_throwError true, a wrong-typed element
        /// throws; with it false, a wrong-typed element or a null from the base lookup yields null.
        /// </summary>
        public T GetElementByID<T> (UintID p_elementID, bool p_throwError = true) where T : StatisticsDatabaseElementSO
        {
            if (GetElementByID(p_elementID, p_throwError) is T element)
                return element;

            if (p_throwError)
                throw new Exception($"Statistic with '{p_elementID.Value}' ID is not '{typeof(T).Name}' type!");

            return null;
        }
        
        public StatisticDefinitionSO GetStatisticDefinition (UintID p_elementID, bool p_throwError = true)
        {
            return GetElementByID<StatisticDefinitionSO>(p_elementID, p_throwError);
        }

        public ExhaustibleStatisticDefinitionSO GetExhaustibleStatisticDefinition (UintID p_elementID, bool p_throwError = true)
        {
            return GetElementByID<ExhaustibleStatisticDefinitionSO>(p_elementID, p_throwError);
        }
    }
}
