/*
 * One entry of a save container: either a register definition or a nested container definition,
 * chosen by the type field, with a Guid identifying the entry.
 */
using System;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    [Serializable]
    public class SaveContainerElement
    {
        public enum ElementType
        {
            REGISTER,
            /// <summary>
            /// A container inside of container.
            /// </summary>
            SUBCONTAINER
        }

        [SerializeField]
        private ElementType _type;

        [SerializeField]
        private RegisterDefinitionSO _registerDefinition;

        [SerializeField]
        private SaveContainerDefinitionSO _subContainerDefinition;

        /// <summary>
        /// Readonly, so it is set only through the private constructor or by deserialization.
        /// </summary>
        [Space(5), OdinSerialize]
        private readonly Guid _guid;

        /// <summary>
        /// Example: a register entry named "Player_Data_SO" shows as "[REGISTER] Player Data ".
        /// </summary>
        private string _groupName => $"[{_type}] {FormattedName}";

        public string FormattedName
        {
            get
            {
                // Only the definition matching the type is read; an unassigned one shows as
                // "NULL".
                if (_type == ElementType.REGISTER)
                {
                    return _registerDefinition != null ? _registerDefinition.FormattedName : "NULL";
                }
                else
                {
                    return _subContainerDefinition != null ? _subContainerDefinition.FormattedName : "NULL";
                }
            }
        }

        public ElementType Type => _type;

        public RegisterDefinitionSO RegisterDefinition => _registerDefinition;

        public SaveContainerDefinitionSO SubContainerDefinition => _subContainerDefinition;

        public Guid Guid => _guid;

        private SaveContainerElement(Guid p_guid) { _guid = p_guid; }
    }
}
