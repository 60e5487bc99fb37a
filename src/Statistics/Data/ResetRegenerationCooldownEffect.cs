/*
 * Defines an effect that targets an exhaustible statistic and carries no parameters, together with
 * the runtime record of one applied instance. The definition asset holds the statistic reference
 * and names the Parameters type that goes with it. Data always rates itself Neutral. Its save and
 * load cover only the conditions: each condition gets a runtime register chosen by its type, and
 * Load rebuilds them one per load callback, targeting the player container.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Statistics.Logic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    [Serializable]
    [CreateAssetMenu(menuName = "Core/Effects/Definitions/Reset Regeneration Cooldown Effect Definition")]
    public class ResetRegenerationCooldownEffectDefinitionSO : EffectDefinitionSO
    {
        [SerializeField]
        private InspectorExhaustibleStatisticReference _exStatisticReference;
        
        /// <summary>
        /// A new UlongID is built from the serialized reference's ID on every read.
        /// </summary>
        public UlongID StatisticReference => new(_exStatisticReference.ReferenceID);

        public override Type ParametersType => typeof(ResetRegenerationCooldownEffect.Parameters);
    }

    public class ResetRegenerationCooldownEffect
    {
        [Serializable]
        public class Parameters : IEffectParameters
        {
            public IEffectParameters Copy()
            {
                // With no fields, a fresh instance is a full copy.
                return new Parameters();
            }
        }

        public class Data : IEffectData
        {
            private IObjectContainer _container;
            private ICondition[] _conditions;

            private Parameters _params;

            public IObjectContainer Container => _container;

            public Parameters Params => _params;

            public ICondition[] Conditions => _conditions;

            /// <summary>
            /// Fixed, because there is no parameter value whose sign could decide it.
            /// </summary>
            public AffectionType AffectionType => AffectionType.Neutral;

            public Data(IObjectContainer p_container, ICondition[] p_conditions, Parameters p_parameters)
            {
                _container = p_container;
                _conditions = p_conditions;
                _params = p_parameters;
            }

            public Data()
            {
                
            }

            /// <summary>
            /// No parameter slots are written, so Load reads none back; only condition registers
            /// are saved.
            /// </summary>
            public void Save(ISaveRegisterController p_register, EffectsDatabaseSO p_effectsDatabase)
            {
                p_register.RemoveAllRuntimeElements();
                TypesRegistersData<ICondition> registers = p_effectsDatabase.SaveRegisters.ConditionRegisters;
                
                for (int i = 0; i < Conditions.Length; i++)
                {
                    var condition = Conditions[i];
                    RegisterDefinitionSO register = registers.GetRegisterByType(condition.GetType());
                    Guid id = p_register.CreateRuntimeRegister(register);
                    p_register.SubscribeRuntimeRegisterSaveCallback(id, condition.Save);
                }
            }

            public void Load(ILoadRegisterController p_register, EffectsDatabaseSO p_effectsDatabase, IProjectContainer p_container)
            {
                _container = p_container.Player;
                // Starts empty so the callback can append each loaded condition. With no saved
                // conditions it stays empty rather than null.
                _conditions = Array.Empty<ICondition>();
                _params = new Parameters();
                TypesRegistersData<ICondition> registers = p_effectsDatabase.SaveRegisters.ConditionRegisters;
                
                p_register.SubscribeRuntimeRegisterLoadCallback(register =>
                {
                    // Activator.CreateInstance needs a public parameterless constructor on the
                    // registered condition type and throws otherwise.
                    var condition = (ICondition)Activator.CreateInstance(registers.GetTypeByRegister(register.Definition));
                    
                    condition.Load(register);
                    
                    Array.Resize(ref _conditions, Conditions.Length + 1);
                    
                    _conditions[^1] = condition;
                });
            }
        }
    }
}
