/*
 * Inspector reference to an exhaustible statistic definition. The empty constructor keeps the
 * default ReferenceID, while the other one sets it directly, as ExStatCondition.Load does.
 */
using System;
using ElleLia.Core.Architecture.Data;

namespace ElleLia.Core.Statistics.Data
{
    [Serializable]
    public class InspectorExhaustibleStatisticReference :
        NativeInspectorStatisticReference<ExhaustibleStatisticDefinitionSO>
    {
        public InspectorExhaustibleStatisticReference()
        {
        }

        public InspectorExhaustibleStatisticReference(ReferenceID p_referenceID)
        {
            _referenceID = p_referenceID;
        }
    }
}
