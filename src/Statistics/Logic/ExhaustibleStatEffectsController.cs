/*
 * Applies an exhaustible-statistic effect once, at the moment it is added. The target object's
 * statistics manager supplies the exhaustible statistic named by the definition, and the parameter
 * amount is added to its current value, either as given or as a fraction of the maximum. Nothing
 * in this class takes the amount back later.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Effects.Logic;
using ElleLia.Core.Statistics.Data;
using ElleLia.Core.Statistics.Logic;

namespace ElleLia.Core.Statistics.Logic
{
    public class ExhaustibleStatEffectsController : EffectsController<ExStatisticEffect.Data, ExStatisticEffectDefinitionSO>
    {
        public ExhaustibleStatEffectsController(ExStatisticEffectDefinitionSO p_definition) : base(p_definition) { }
        public ExhaustibleStatEffectsController(ISceneContainer p_scene){ }

        public override IEffectData CreateEffectData(IObjectContainer p_objectContainer, ICondition[] p_conditions, IEffectParameters p_effectParameters)
        {
            return new ExStatisticEffect.Data(p_objectContainer, p_conditions, p_effectParameters as ExStatisticEffect.Parameters);
        }

        protected override void OnAdd(ExStatisticEffect.Data p_data)
        {
            // A restored effect's amount is already in the saved value.
            if (_isLoading) return;

            IExhaustibleStatistic stat = p_data.Container.GetElement<IStatisticsObjectManager>(true).GetExhaustibleStatistic(_definition.StatisticReference);

            // A percentage amount is a fraction of the maximum: ValueToAdd 0.25 with MaxValue 200
            // adds 50. AddValue then clamps the result into the statistic's range.
            float value = p_data.Params.IsPercentage ? p_data.Params.ValueToAdd * stat.MaxValue : p_data.Params.ValueToAdd;
            stat.AddValue(value);
        }
    }
}
