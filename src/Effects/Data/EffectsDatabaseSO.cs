/*
 * A database asset that lists the effect definitions and holds the save registers used to store
 * effects. Conditions and effect data each have a table of registers keyed by type, and one shared
 * register is used for every effect controller.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Data;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace ElleLia.Core.Effects.Data
{
    [CreateAssetMenu(menuName = "Core/Effects/Effects Database")]
    public class EffectsDatabaseSO : DatabaseSO<EffectDefinitionSO>
    {
        [field: SerializeField] public override EffectDefinitionSO[] Elements { get; set; }

        [field: OdinSerialize, Space(5)] public EffectsSaveRegisters SaveRegisters { get; set; } = new EffectsSaveRegisters();
    }
    
    [System.Serializable]
    public class EffectsSaveRegisters
    {
        [OdinSerialize] private TypesRegistersData<ICondition> _conditionRegisters = new TypesRegistersData<ICondition>();
        [OdinSerialize] private TypesRegistersData<IEffectData> _dataRegisters = new TypesRegistersData<IEffectData>();
        
        /// <summary>
        /// EffectsSceneManager.Save uses this one register for every controller, whatever the
        /// controller's type.
        /// </summary>
        [SerializeField] private RegisterDefinitionSO _baseEffectControllerRegister;
        public RegisterDefinitionSO BaseEffectControllerRegister => _baseEffectControllerRegister;
        
        public TypesRegistersData<ICondition> ConditionRegisters => _conditionRegisters;
        /// <summary>
        /// EffectsController.Save looks up entries here by each effect data's runtime type.
        /// </summary>
        public TypesRegistersData<IEffectData> DataRegisters => _dataRegisters;
    }
}
