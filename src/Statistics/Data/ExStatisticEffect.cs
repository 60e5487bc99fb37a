/*
 * Describes an effect that adds a flat or percentage amount, and the runtime record of one applied
 * effect that is written to save registers and rebuilt from them. Save stores ValueToAdd in slot 0
 * and IsPercentage in slot 1. It then creates one runtime register per condition, chosen by the
 * condition's type in the effects database, and hands each condition its own register to fill.
 * Load reads the same two slots back, targets the player container, and rebuilds the conditions
 * one at a time as the load callback reports each saved runtime register. An instance made with
 * the parameterless constructor has null fields until Load runs.
 */
using System;
using System.Runtime.CompilerServices;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Effects.Data;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    public sealed class ExStatisticEffect
    {
        [Serializable]
        public class Parameters : IEffectParameters
        {
            public float ValueToAdd;

            public bool IsPercentage;

            /// <summary>
            /// Renders the fraction as a percent string, so 0.25 gives "25%".
            /// </summary>
            private string Percentage => $"{ValueToAdd * 100f}%";

            /// <summary>
            /// Both fields are value types, so the copy shares nothing with the original.
            /// </summary>
            public IEffectParameters Copy()
            {
                return new Parameters
                {
                    ValueToAdd = ValueToAdd,
                    IsPercentage = IsPercentage
                };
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

                    float valueToAdd = Params.ValueToAdd;

                    // The rating follows only the sign of the value, flat or percentage: above 0
                    // is Positive, below 0 is Negative, and 0 is Neutral. NaN throws.
                    if (valueToAdd > 0f)
                    {
                        tempAffectionType = AffectionType.Positive;
                    }
                    else if (valueToAdd < 0f)
                    {
                        tempAffectionType = AffectionType.Negative;
                    }
                    else if (valueToAdd == 0f)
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
            /// The conditions array is stored by reference, not copied, so later changes to the
            /// caller's array show up in this effect.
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
                // Slots 0 and 1 and their types must match the GetValue<float> and GetValue<bool>
                // calls in Load.
                p_register.SetValue(0, _params.ValueToAdd, true);
                p_register.SetValue(1, _params.IsPercentage, true);
                
                p_register.RemoveAllRuntimeElements();
                TypesRegistersData<ICondition> registers = p_effectsDatabase.SaveRegisters.ConditionRegisters;
                
                for (int i = 0; i < Conditions.Length; i++)
                {
                    var condition = Conditions[i];
                    RegisterDefinitionSO register = registers.GetRegisterByType(condition.GetType());
                    // The id ties the new register to this condition's Save, which writes the
                    // condition's own state into that register.
                    Guid id = p_register.CreateRuntimeRegister(register);
                    p_register.SubscribeRuntimeRegisterSaveCallback(id, condition.Save);
                }
            }

            public void Load(ILoadRegisterController p_register, EffectsDatabaseSO p_effectsDatabase, IProjectContainer p_container)
            {
                // The container is not saved; every loaded effect targets the player.
                _container = p_container.Player;
                _conditions = Array.Empty<ICondition>();
                _params = new Parameters();
                _params.ValueToAdd = p_register.GetValue<float>(0, true);
                _params.IsPercentage = p_register.GetValue<bool>(1, true);
                TypesRegistersData<ICondition> registers = p_effectsDatabase.SaveRegisters.ConditionRegisters;
                
                p_register.SubscribeRuntimeRegisterLoadCallback(register =>
                {
                    var condition = (ICondition)Activator.CreateInstance(registers.GetTypeByRegister(register.Definition));
                    
                    condition.Load(register);
                    
                    // Grows by one slot per loaded condition. Three saved registers leave the
                    // array at length 3 after three resizes, in the order the callback delivers
                    // them.
                    Array.Resize(ref _conditions, Conditions.Length + 1);
                    
                    _conditions[^1] = condition;
                });
            }
        }
    }
}
