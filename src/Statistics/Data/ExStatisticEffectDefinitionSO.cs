/*
 * Effect definition asset that targets one exhaustible statistic chosen in the inspector and
 * declares ExStatisticEffect.Parameters as its parameter type. StatisticsSceneManager builds one
 * ExhaustibleStatEffectsController for each such asset.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Statistics.Logic;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "Core/Effects/Definitions/Exhaustible Statistic Effect Definition")]
    public class ExStatisticEffectDefinitionSO : EffectDefinitionSO
    {
        [SerializeField]
        private InspectorExhaustibleStatisticReference _exStatisticReference;
        
        public UlongID StatisticReference => new UlongID(_exStatisticReference.ReferenceID);
        
        public override System.Type ParametersType => typeof(ExStatisticEffect.Parameters);
    }
}
