/*
 * Generic base for inspector statistic references. T restricts the kind of database element
 * referenced, and subclasses set the protected ID that ReferenceID exposes.
 */
using System;
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    [Serializable]
    public abstract class NativeInspectorStatisticReference<T> where T : StatisticsDatabaseElementSO
    {
        public ReferenceID ReferenceID => _referenceID;
        
        [SerializeField]
        protected ReferenceID _referenceID;
  
        private void Editor_ReferenceIdValidate()
        {
        }
    }
}
