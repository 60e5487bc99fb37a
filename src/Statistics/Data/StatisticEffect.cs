/*
 * Defines an effect that changes a statistic through a StatisticModifier, and the runtime record
 * of one applied instance with its target, conditions and parameters. The definition asset holds
 * the statistic reference, and Parameters can be copied and scaled by a factor. Data rates itself
 * by the sign of the modifier's value. It saves the whole modifier in slot 0, then one runtime
 * register per condition chosen by its type. Load reads the modifier back, targets the player
 * container and rebuilds the conditions as each saved register is reported.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    [Serializable]
    [CreateAssetMenu(menuName = "Core/Effects/Definitions/Statistic Effect Definition")]
    public class StatisticEffectDefinitionSO : EffectDefinitionSO
    {
        [SerializeField]
        private InspectorStatisticReference _statisticReference;
        
        public override Type ParametersType => typeof(StatisticEffect.Parameters);
        
        /// <summary>
        /// Returns a fresh UlongID built from the serialized reference each time it is read.
        /// </summary>
        public UlongID StatisticReference => new(_statisticReference.ReferenceID);
    }
    
    public sealed class StatisticEffect
    {
        [Serializable]
        public class Parameters : IEffectParameters, IEffectParametersModifiable
        {
            public StatisticModifier Modifier;

            public IEffectParameters Copy()
            {
                // The copy gets its own modifier, so scaling it leaves the original as it is.
                return new Parameters
                {
                    Modifier = new StatisticModifier(Modifier.Value, Modifier.IsPercentage)
                };
            }
            
            /// <summary>
            /// Only Value is scaled; IsPercentage is kept. A value of 10 with factor 1.5 becomes
            /// 15. Factor -1 turns it into -10 and flips AffectionType from Positive to Negative,
            /// and factor 0 makes it Neutral.
            /// </summary>
            public void Modify(float p_modifier)
            {
                Modifier.Value *= p_modifier;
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

            public AffectionType AffectionType
            {
                get
                {
                    AffectionType tempAffectionType;

                    // NaN fails all three comparisons below and reaches the throw.
                    float value = Params.Modifier.Value;

                    if (value > 0)
                    {
                        tempAffectionType = AffectionType.Positive;
                    }
                    else if (value < 0)
                    {
                        tempAffectionType = AffectionType.Negative;
                    }
                    else if (value == 0)
                    {
                        tempAffectionType = AffectionType.Neutral;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException();
                    }

                    return tempAffectionType;
                }
            }

            /// <summary>
            /// Parameters is kept by reference, so a later Modify on the same object changes what
            /// this Data saves and how it is rated.
            /// </summary>
            public Data(IObjectContainer p_container, ICondition[] p_conditions, Parameters p_parameters)
            {
                _container = p_container;
                _conditions = p_conditions;
                _params = p_parameters;
            }
            
            public Data()
            {
                
            }

            public void Save(ISaveRegisterController p_register, EffectsDatabaseSO p_effectsDatabase)
            {
                // Slot 0 holds the whole modifier, matched by GetValue<StatisticModifier>(0, true)
                // in Load.
                p_register.SetValue(0, _params.Modifier, true);
                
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
                _conditions = Array.Empty<ICondition>();
                _params = new Parameters();
                // The loaded modifier is assigned over whatever new Parameters() left in the
                // field.
                _params.Modifier = p_register.GetValue<StatisticModifier>(0, true);
                TypesRegistersData<ICondition> registers = p_effectsDatabase.SaveRegisters.ConditionRegisters;
                
                p_register.SubscribeRuntimeRegisterLoadCallback(register =>
                {
                    var condition = (ICondition)Activator.CreateInstance(registers.GetTypeByRegister(register.Definition));
                    
                    condition.Load(register);
                    
                    // Appends each loaded condition in callback order, with one resize per
                    // condition.
                    Array.Resize(ref _conditions, Conditions.Length + 1);
                    
                    _conditions[^1] = condition;
                });
            }
        }
    }
}
