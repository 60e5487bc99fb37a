using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Effects.Logic;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Statistics.Data;
using ElleLia.Core.Statistics.Logic;
using UnityEngine;

namespace ElleLia.Example
{
    /// <summary>
    /// The statistics and effects assets: the two databases, the scene configs and installers, and
    /// the player's statistics config.
    /// </summary>
    public sealed partial class Game
    {
        /// <summary>
        /// The high 16 bits, 0x0001, match the statistics database ID set in CreateAssets.
        /// </summary>
        public static readonly UintID Strength = new UintID(0x00010001);
        public static readonly UintID MaxHealth = new UintID(0x00010002);
        public static readonly UintID Health = new UintID(0x00010003);

        public EffectsDatabaseSO EffectsDatabase { get; private set; }
        public StatisticEffectDefinitionSO StrengthBoost { get; private set; }
        public ExStatisticEffectDefinitionSO Heal { get; private set; }
        public ResetRegenerationCooldownEffectDefinitionSO SecondWind { get; private set; }
        public StatisticsObjectConfigSO PlayerStatistics { get; private set; }

        private void CreateStatisticsAssets(ContainerProjectInstallerSO p_container)
        {
            // The database was made in CreateAssets before this call; its element list is replaced
            // whole here. Health is the only exhaustible statistic, which is the kind that Heal
            // and Second_Wind reference.
            StatisticsDatabase.Elements = new StatisticsDatabaseElementSO[]
            {
                Element<StatisticDefinitionSO>("Strength", Strength), Element<StatisticDefinitionSO>("Max_Health", MaxHealth),
                Element<ExhaustibleStatisticDefinitionSO>("Health", Health)
            };

            // Effect IDs carry 0x0002 in the high half, matching the effects database ID set
            // below.
            StrengthBoost = Element<StatisticEffectDefinitionSO>("Strength_Boost", new UintID(0x00020001), ("_statisticReference", Reference<InspectorStatisticReference>(Strength)));
            Heal = Element<ExStatisticEffectDefinitionSO>("Heal", new UintID(0x00020002), ("_exStatisticReference", Reference<InspectorExhaustibleStatisticReference>(Health)));
            SecondWind = Element<ResetRegenerationCooldownEffectDefinitionSO>("Second_Wind", new UintID(0x00020003), ("_exStatisticReference", Reference<InspectorExhaustibleStatisticReference>(Health)));
            EffectsDatabase = Assets.Create<EffectsDatabaseSO>("Effects_Database");
            EffectsDatabase.DatabaseID = new UshortID(0x0002);
            EffectsDatabase.Elements = new EffectDefinitionSO[] {StrengthBoost, Heal, SecondWind};
            // One controller register, one data register per effect data type and one register per
            // condition type. Each entry pairs the CLR type with the register that saves it.
            EffectsDatabase.SaveRegisters = Assets.Fill(new EffectsSaveRegisters(),
                ("_baseEffectControllerRegister", SaveLayout.Register("Effects_Controller", SaveLayout.AssetGuid("Effects_Controller").ToString(), ("Definition", typeof(UintID)), ("Effects", typeof(Dictionary<Guid, Type>)))),
                ("_dataRegisters", TypeRegisters<IEffectData>(
                    (typeof(StatisticEffect.Data), SaveLayout.Register("Statistic_Effect", SaveLayout.AssetGuid("Statistic_Effect").ToString(), ("Modifier", typeof(StatisticModifier)))),
                    (typeof(ExStatisticEffect.Data), SaveLayout.Register("Exhaustible_Statistic_Effect", SaveLayout.AssetGuid("Exhaustible_Statistic_Effect").ToString(), ("Value", typeof(float)), ("Percentage", typeof(bool)))),
                    (typeof(ResetRegenerationCooldownEffect.Data), SaveLayout.Register("Reset_Regeneration_Effect", SaveLayout.AssetGuid("Reset_Regeneration_Effect").ToString())))),
                ("_conditionRegisters", TypeRegisters<ICondition>(
                    (typeof(TimeCondition), SaveLayout.Register("Time_Condition", SaveLayout.AssetGuid("Time_Condition").ToString(), ("Key", typeof(bool)), ("Ticks", typeof(uint)), ("Ticks_Left", typeof(uint)), ("Met", typeof(bool)))),
                    (typeof(PermanentCondition), SaveLayout.Register("Permanent_Condition", SaveLayout.AssetGuid("Permanent_Condition").ToString())),
                    (typeof(ExStatCondition), SaveLayout.Register("Exhaustible_Statistic_Condition", SaveLayout.AssetGuid("Exhaustible_Statistic_Condition").ToString(), ("Type", ExStatConditionType),
                        ("Key", typeof(bool)), ("Statistic", typeof(UintID)), ("Threshold", typeof(int)), ("Met", typeof(bool)))))));
            // The effects database is added after the statistics database already on the
            // container.
            p_container.Databases = p_container.Databases.Append(EffectsDatabase).ToArray();

            // Only listed in the database under its GUID; the returned register is not kept.
            SaveLayout.Register("Statistics", "d299f2c0-9741-43e7-8cf5-09af2e66ed82", ("Exhaustibles", typeof(Dictionary<UintID, Guid>)));
            // The register each exhaustible statistic saves through. Its elements get IDs 0 to 5
            // in this order.
            var exhaustibleRegister = SaveLayout.Register("Exhaustible_Statistic", SaveLayout.AssetGuid("Exhaustible_Statistic").ToString(), ("Previous_Mode", typeof(int)), ("Mode", typeof(int)),
                ("Regeneration_Timer", typeof(float)), ("Cooldown_Timer", typeof(float)), ("Value", typeof(float)), ("Percentage", typeof(float)));
            SceneInstallers.Add(Assets.Create<StatisticsSceneInstallerSO>("StatisticsSceneInstaller",
                ("_config", Assets.Create<StatisticsSceneConfigSO>("StatisticsSceneConfig", ("_statisticRegister", exhaustibleRegister)))));
            SceneInstallers.Add(Assets.Create<EffectsSceneInstaller>("EffectsSceneInstaller",
                ("_config", Assets.Create<EffectsSceneConfigSO>("EffectsSceneConfig", ("_useCustomTick", true),
                    ("_saveRef", (SaveContainerElementRef) SaveLayout.AddToBase(SaveLayout.Register("Effects", SaveLayout.AssetGuid("Effects").ToString(), ("Controllers", typeof(Dictionary<Guid, Type>)))))))));

            // The player has Strength 10 and Max_Health 100. Health starts at 50, has a minimum of
            // 0, and has a maximum with constant 0 and Max_Health as its parent value. It
            // regenerates 5 after a delay of 2 and a cooldown of 1.
            PlayerStatistics = Assets.Create<StatisticsObjectConfigSO>("PlayerStatistics",
                ("_statisticsData", Assets.Fill(new ManagerStatisticData(), ("_statistics", new[] {Statistic(Strength, 10f), Statistic(MaxHealth, 100f)}))),
                ("_exhaustibleStatisticsData", Assets.Fill(new ManagerExhaustibleData(), ("_exhaulisterStatistics", new[]
                {
                    Assets.Fill(new ExhaustibleStatisticData(), ("_statisticReference", Reference<InspectorExhaustibleStatisticReference>(Health)),
                        ("_initialValue", Value(50f)), ("_minValue", Value(0f)), ("_maxValue", Value(0f, MaxHealth)), ("_isRegenerable", true),
                        ("_regenerationValue", Value(5f)), ("_regenerationDelay", Value(2f)), ("_regenerationCooldown", Value(1f)))
                }))));
        }

        /// <summary>
        /// The enum that ExStatCondition saves its comparison as.
        /// </summary>
        private static Type ExStatConditionType => typeof(ExStatCondition).GetNestedType("Type", System.Reflection.BindingFlags.NonPublic);

        /// <summary>
        /// The ID is set after the fields are filled, and it overrides any ID among p_fields.
        /// </summary>
        private static T Element<T>(string p_name, UintID p_id, params (string, object)[] p_fields) where T : DatabaseElementSO
        {
            var element = Assets.Create<T>(p_name, p_fields);
            element.ElementID = p_id;
            return element;
        }

        /// <summary>
        /// A statistic reference as the inspector stores it: the statistic ID in the high half.
        /// </summary>
        private static T Reference<T>(UintID p_id) where T : new() =>
            Assets.Fill(new T(), ("_referenceID", new ReferenceID(new UlongID(p_id.Value, 0))));

        /// <summary>
        /// Gives the statistic's starting value, for example Strength at 10.
        /// </summary>
        private static StatisticData Statistic(UintID p_id, float p_value) =>
            Assets.Fill(new StatisticData(), ("_statisticReference", Reference<InspectorStatisticReference>(p_id)), ("_value", p_value));

        /// <summary>
        /// With no parent the flag is false and the parent ID is left at its default. With one, the
        /// parent value is used alongside the constant.
        /// </summary>
        private static ExhaustibleStatisticValueData Value(float p_constant, UintID? p_parent = null) =>
            Assets.Fill(new ExhaustibleStatisticValueData(), ("_constValue", p_constant), ("_hasParentValue", p_parent.HasValue),
                ("_parentStatID", p_parent ?? default));

        /// <summary>
        /// Fills the private _typeRegisters list through reflection, one entry per pair in argument
        /// order. If the field is renamed, GetField returns null and this throws.
        /// </summary>
        private static TypesRegistersData<T> TypeRegisters<T>(params (Type Type, RegisterDefinitionSO Register)[] p_registers)
        {
            var data = new TypesRegistersData<T>();
            var list = (IList) typeof(TypesRegistersData<T>).GetField("_typeRegisters", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(data);
            foreach (var (type, register) in p_registers)
            {
                // The entry type is the list's element type, built with the CLR type as its
                // constructor argument.
                var entry = Activator.CreateInstance(list.GetType().GetGenericArguments()[0], type);
                list.Add(Assets.Fill(entry, ("_register", register)));
            }

            return data;
        }
    }
}
