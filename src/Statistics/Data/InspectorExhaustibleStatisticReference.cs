using System;

namespace ElleLia.Core.Statistics.Data
{
    /// <summary>
    /// Reference that picks among exhaustible stat definitions.
    /// </summary>
    [Serializable]
    public class InspectorExhaustibleStatisticReference :
        NativeInspectorStatisticReference<ExhaustibleStatisticDefinitionSO>
    {
    }
}
