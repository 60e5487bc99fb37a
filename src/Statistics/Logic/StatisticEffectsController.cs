/*
 * Applies a statistic effect as a modifier. On add it finds the target object's statistic named by
 * the definition and attaches the effect's modifier; on remove it detaches that same modifier
 * instance. The statistic's value therefore reflects the effect only while the effect is active.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Effects.Logic;
using ElleLia.Core.Statistics.Data;

namespace ElleLia.Core.Statistics.Logic
{
    public class StatisticEffectsController : EffectsController<StatisticEffect.Data, StatisticEffectDefinitionSO>
    {
        public StatisticEffectsController(StatisticEffectDefinitionSO p_definition) : base(p_definition) { }
        public StatisticEffectsController(ISceneContainer p_scene){ }

        public override IEffectData CreateEffectData(IObjectContainer p_objectContainer, ICondition[] p_conditions, IEffectParameters p_effectParameters)
        {
            return new StatisticEffect.Data(p_objectContainer, p_conditions, p_effectParameters as StatisticEffect.Parameters);
        }

        protected override void OnAdd(StatisticEffect.Data p_data)
        {
            IStatistic stat = p_data.Container.GetElement<IStatisticsObjectManager>(true).GetStatistic(_definition.StatisticReference);

            // Without a statistic there is nothing to modify, so the effect data is removed
            // straight away rather than kept active.
            if (stat == null)
            {
                RemoveEffectData(p_data);
                return;
            }

            stat.AddModifier(p_data.Params.Modifier);
        }

        protected override void OnRemove(StatisticEffect.Data p_data, bool p_autoRemoved)
        {
            p_data.Container.GetElement<IStatisticsObjectManager>(true).GetStatistic(_definition.StatisticReference).RemoveModifier(p_data.Params.Modifier);
        }
    }
}
