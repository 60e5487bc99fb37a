/*
 * Scene-level manager that registers effects controllers for statistic-related effect definitions.
 * The constructor takes the effects database from the project databases. InitializeElement then
 * asks the scene's effects manager to add one controller per definition, for plain statistic,
 * exhaustible statistic and reset-regeneration-cooldown definitions, in that order.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Effects.Logic;
using ElleLia.Core.Statistics.Data;
using ElleLia.Helpers;

namespace ElleLia.Core.Statistics.Logic
{
    internal class StatisticsSceneManager : LogicManager<ISceneContainer>, IStatisticsSceneManager
    {
        public StatisticsSceneConfigSO Config { get; }
        private readonly EffectsDatabaseSO _effectsDatabase;

        /// <summary>
        /// Reads the effects database here, so the project databases must already be available when
        /// the container builds this manager.
        /// </summary>
        public StatisticsSceneManager(ISceneContainer p_container, StatisticsSceneConfigSO p_config) : base(p_container)
        {
            Config = p_config;
            _effectsDatabase = Container.Project.Databases.GetElement<EffectsDatabaseSO>();
        }

        /// <summary>
        /// Fetches the effects manager at initialization rather than at construction, so it must be
        /// registered in the scene container by the time this runs.
        /// </summary>
        public void InitializeElement()
        {
            IEffectsSceneManager effects = Container.GetElement<IEffectsSceneManager>();
            
            SetStatsControllers(effects);
            SetExStatsControllers(effects);
            SetResetRegControllers(effects);
        }

        /// <summary>
        /// Each definition that GetItems returns for the type gets its own controller; an empty
        /// result adds none.
        /// </summary>
        private void SetStatsControllers(IEffectsSceneManager p_manager)
        {
            StatisticEffectDefinitionSO[] definitions = _effectsDatabase.Elements.GetItems<StatisticEffectDefinitionSO>(false);

            for (int i = 0; i < definitions.Length; i++)
            {
                p_manager.AddEffectsController(new StatisticEffectsController(definitions[i]));
            }
        }

        private void SetExStatsControllers(IEffectsSceneManager p_manager)
        {
            ExStatisticEffectDefinitionSO[] definitions = _effectsDatabase.Elements.GetItems<ExStatisticEffectDefinitionSO>(false);

            for (int i = 0; i < definitions.Length; i++)
            {
                p_manager.AddEffectsController(new ExhaustibleStatEffectsController(definitions[i]));
            }
        }

        private void SetResetRegControllers(IEffectsSceneManager p_manager)
        {
            ResetRegenerationCooldownEffectDefinitionSO[] definitions =
                _effectsDatabase.Elements.GetItems<ResetRegenerationCooldownEffectDefinitionSO>(false);

            for (int i = 0; i < definitions.Length; i++)
            {
                p_manager.AddEffectsController(new ResetRegenerationCooldownEffectsController(definitions[i]));
            }
        }
    }
}
