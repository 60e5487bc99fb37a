/*
 * Handles an effect that, when added to an object, resets the regeneration timers of one
 * exhaustible statistic. Its regeneration then resumes on the next tick instead of waiting out the
 * delay and cooldown.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Effects.Logic;
using ElleLia.Core.Statistics.Data;

namespace ElleLia.Core.Statistics.Logic
{

    public class ResetRegenerationCooldownEffectsController : EffectsController<ResetRegenerationCooldownEffect.Data, ResetRegenerationCooldownEffectDefinitionSO>
    {
        public ResetRegenerationCooldownEffectsController(ResetRegenerationCooldownEffectDefinitionSO p_definition) : base(p_definition) { }
        public ResetRegenerationCooldownEffectsController(ISceneContainer p_scene) { }

        public override IEffectData CreateEffectData(IObjectContainer p_objectContainer, ICondition[] p_conditions, IEffectParameters p_effectParameters)
        {
            return new ResetRegenerationCooldownEffect.Data(p_objectContainer, p_conditions, p_effectParameters as ResetRegenerationCooldownEffect.Parameters);
        }

        protected override void OnAdd(ResetRegenerationCooldownEffect.Data p_data)
        {
            // A restored effect's timers are already in the saved values.
            if (_isLoading) return;

            IExhaustibleStatistic stat = p_data.Container.GetElement<IStatisticsObjectManager>(true).GetExhaustibleStatistic(_definition.StatisticReference);
            // When no statistic is returned, the null-conditional call leaves the effect with
            // nothing to do. ResetRegenerationTimers fills both timers rather than clearing them.
            stat?.ResetRegenerationTimers();
        }
    }
}
