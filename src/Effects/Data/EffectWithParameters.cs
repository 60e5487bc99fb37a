/*
 * Pairs an effect definition asset with its parameters and conditions in one serializable value.
 * SerializeReference lets Unity store concrete implementations of the parameter and condition
 * interfaces. The setters replace the stored reference or array as a whole.
 */
using System;
using UnityEngine;

namespace ElleLia.Core.Effects.Data
{
    [Serializable]
    public class EffectWithParameters
    {
        [SerializeField]                private EffectDefinitionSO       _definition;
        /// <summary>
        /// SerializeReference stores the assigned object's concrete class, so different parameter
        /// types keep their own fields.
        /// </summary>
        [SerializeField][SerializeReference] private IEffectParameters   _parameters;
        [SerializeField] [SerializeReference]private ICondition[]         _conditions;
        
        public EffectDefinitionSO Definition => _definition;
        public IEffectParameters  Parameters => _parameters;
        public ICondition[] Conditions => _conditions;
        
        /// <summary>
        /// Only the definition is set here; parameters and conditions stay null until their setters
        /// are called.
        /// </summary>
        public EffectWithParameters(EffectDefinitionSO p_definition)
        {
            _definition = p_definition;
        }

        public void SetConditions(ICondition[] p_conditions)
        {
            _conditions = p_conditions;
        }
        
        public void SetParameters(IEffectParameters p_parameters)
        {
            _parameters = p_parameters;
        }
    }
}
