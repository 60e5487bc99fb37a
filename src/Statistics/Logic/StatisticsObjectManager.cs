/*
 * Owns every statistic of one object, both plain and exhaustible, built at construction from the
 * object's config and the project's statistics database. Lookups go by id through the two
 * dictionaries. TickElement drives regeneration of the regenerable subset unless the manager is
 * paused. Save and Load give each exhaustible statistic its own runtime register; plain statistics
 * keep no state beyond their modifiers and are not saved here.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Statistics.Data;
using System;
using System.Collections.Generic;

namespace ElleLia.Core.Statistics.Logic
{
   

    public class StatisticsObjectManager : LogicManager<IObjectContainer>, IStatisticsObjectManager
    {
        private readonly StatisticsSceneConfigSO _sceneConfig;
        private readonly StatisticsObjectConfigSO _config;
        private readonly StatisticsDatabaseSO _statisticsDatabase;

        private readonly Dictionary<UintID, IStatistic> _statistics;
        private readonly Dictionary<UintID, IExhaustibleStatistic> _exhaustibles;

        /// <summary>
        /// The exhaustible statistics whose data marks them regenerable; only these are ticked.
        /// </summary>
        private readonly HashSet<IExhaustibleStatistic> _regenerables;

        private bool _isPaused;

        public string SaveRegisterID => "d299f2c0-9741-43e7-8cf5-09af2e66ed82";
        public StatisticsObjectConfigSO Config => _config;
        public IReadOnlyDictionary<UintID, IStatistic> Statistics => _statistics;
        public IReadOnlyDictionary<UintID, IExhaustibleStatistic> Exhaustibles => _exhaustibles;
        public IReadOnlyCollection<IExhaustibleStatistic> Regenerables => _regenerables;

        public StatisticsObjectManager(ObjectContainer p_container, StatisticsObjectConfigSO p_config) : base(p_container)
        {
            _config = p_config;
            _sceneConfig = Container.Scene.GetElement<IStatisticsSceneManager>(true).Config;
            _statisticsDatabase = Container.Scene.Project.Databases.GetElement<StatisticsDatabaseSO>(true);

            _statistics = new Dictionary<UintID, IStatistic>();
            _exhaustibles = new Dictionary<UintID, IExhaustibleStatistic>();
            _regenerables = new HashSet<IExhaustibleStatistic>();

            // Plain statistics must exist first, because exhaustible statistics resolve their
            // dependencies by looking them up in _statistics.
            InitializeStatistics();
            InitializeExhaustibleStatistics();
        }

        /// <summary>
        /// Regenerate reads Time.deltaTime itself, so this is meant to run once per frame. While
        /// paused, no timer advances.
        /// </summary>
        public void TickElement()
        {
            if (_isPaused) return;

            foreach (IExhaustibleStatistic exhaustible in _regenerables)
            {
                exhaustible.Regenerate();
            }
        }

        public void TogglePause(bool p_isPaused) => _isPaused = p_isPaused;

        public IStatistic GetStatistic(UlongID p_id, bool p_throwError = true) => GetStatistic(p_id.GetUintID(), p_throwError);

        /// <summary>
        /// An id of 0 is rejected outright. For an id that is not found, the method either throws,
        /// naming the object and the statistic's database name, or returns null when p_throwError
        /// is false.
        /// </summary>
        public IStatistic GetStatistic(UintID p_id, bool p_throwError = true)
        {
            if (p_id.Value == 0) throw new NullReferenceException("ID cannot be 0!");

            if (_statistics.TryGetValue(p_id, out IStatistic stat))
            {
                return stat;
            }

            if (p_throwError)
            {
                throw new KeyNotFoundException($"Object \"{Container.GameObject.name}\" doesn't have statistic \"{_statisticsDatabase.GetElementByID(p_id, true).ElementName}\" [{p_id.ToHex()}]!");
            }

            return null;
        }

        public IExhaustibleStatistic GetExhaustibleStatistic(UlongID p_id, bool p_throwError = true) => GetExhaustibleStatistic(p_id.GetUintID(), p_throwError);

        public IExhaustibleStatistic GetExhaustibleStatistic(UintID p_id, bool p_throwError = true)
        {
            if (p_id.Value == 0) throw new NullReferenceException("ID cannot be 0!");

            if (_exhaustibles.TryGetValue(p_id, out IExhaustibleStatistic stat))
            {
                return stat;
            }

            if (p_throwError)
            {
                throw new KeyNotFoundException($"Object \"{Container.GameObject.name}\" doesn't have exhaustible statistic with ID \"{p_id.ToHex()}\"!");
            }

            return null;
        }

        /// <summary>
        /// Clears runtime registers left from any earlier save, then creates one register per
        /// exhaustible statistic and stores the id → register guid map under a single key. Each
        /// statistic's own fields are written only when the register runs its subscribed callback.
        /// The cast succeeds because InitializeExhaustibleStatistics creates only
        /// ExhaustibleStatistic instances.
        /// </summary>
        public void Save(ISaveRegisterController p_register)
        {
            p_register.RemoveAllRuntimeElements();

            Dictionary<UintID, Guid> statisticsRegisterIDs = new Dictionary<UintID, Guid>();

            foreach (var element in _exhaustibles)
            {
                Guid statRegisterID = p_register.CreateRuntimeRegister(_sceneConfig.StatisticRegister);
                statisticsRegisterIDs[element.Key] = statRegisterID;

                p_register.SubscribeRuntimeRegisterSaveCallback(statRegisterID,
                    (register) =>
                    {
                        ((ExhaustibleStatistic)element.Value).Save(register);
                    });
            }

            p_register.SetValue((uint)StatisticManagerSaveKeys.StatisticDictionary, statisticsRegisterIDs);
        }

        /// <summary>
        /// Reads the id → guid map and subscribes one load callback per register. Each callback
        /// looks its id up in _exhaustibles only when it runs, so a saved id that is not in this
        /// object's config throws KeyNotFoundException at that point.
        /// </summary>
        public void Load(ILoadRegisterController p_register)
        {
            Dictionary<UintID, Guid> statisticsRegisterIDs = p_register.GetValue<Dictionary<UintID, Guid>>((uint)StatisticManagerSaveKeys.StatisticDictionary);

            foreach (var element in statisticsRegisterIDs)
            {
                p_register.SubscribeRuntimeRegisterLoadCallback(element.Value,
                    (register) =>
                    {
                        ((ExhaustibleStatistic)_exhaustibles[element.Key]).Load(register);
                    });
            }
        }

        /// <summary>
        /// A repeated id in the config makes Dictionary.Add throw ArgumentException, so each
        /// statistic id can appear only once.
        /// </summary>
        private void InitializeStatistics()
        {
            for (int i = 0; i < _config.StatisticsData.Length; i++)
            {
                StatisticDefinitionSO statisticDefinition = _statisticsDatabase.GetStatisticDefinition(_config.StatisticsData[i].StatisticID.GetUintID());

                _statistics.Add(_config.StatisticsData[i].StatisticID.GetUintID(), new Statistic(_config.StatisticsData[i], statisticDefinition));
            }
        }

        /// <summary>
        /// For each configured entry, builds the statistic and gathers its dependency statistics in
        /// the listed order. If a dependency is not a plain statistic of this object, it throws an
        /// exception naming the id. It then resolves the dependencies, which also sets the starting
        /// value.
        /// </summary>
        private void InitializeExhaustibleStatistics()
        {
            for (int i = 0; i < _config.ExhaustibleStatisticsData.Length; i++)
            {
                ExhaustibleStatisticDefinitionSO statisticDefinition = _statisticsDatabase.GetExhaustibleStatisticDefinition(_config.ExhaustibleStatisticsData[i].StatisticID.GetUintID());
                ExhaustibleStatistic exhaustibleStatistic = new ExhaustibleStatistic(_config.ExhaustibleStatisticsData[i], statisticDefinition);

                UintID[] dependencies = exhaustibleStatistic.Data.Dependencies;
                IStatistic[] dependencyStats = new IStatistic[dependencies.Length];

                for (int j = 0;  j < dependencies.Length; j++)
                {
                    if (!_statistics.ContainsKey(dependencies[j]))
                        throw new Exception($"Failed to find statistic with ID \"{dependencies[j].ToHex()}\" in \"{Container.GameObject.name}\" object to resovle \"{statisticDefinition.ElementName}\" exhaustible statistic dependency!");

                    dependencyStats[j] = _statistics[dependencies[j]];
                }

                exhaustibleStatistic.ResolveDependencies(dependencyStats);

                _exhaustibles.Add(_config.ExhaustibleStatisticsData[i].StatisticID.GetUintID(), exhaustibleStatistic);

                if (exhaustibleStatistic.IsRegenerable)
                {
                    _regenerables.Add(exhaustibleStatistic);
                }
            }
        }
    }
}
