/*
 * Inspector reference to a plain statistic definition whose ID starts from UintID 0 rather than
 * the default ReferenceID.
 */
using System;
using ElleLia.Core.Architecture.Data;

namespace ElleLia.Core.Statistics.Data
{
    [Serializable]
    public class InspectorStatisticReference : NativeInspectorStatisticReference<StatisticDefinitionSO>
    {
        public InspectorStatisticReference()
        {
            _referenceID = new ReferenceID(new UintID(0u));
        }
    }
}
