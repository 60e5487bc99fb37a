/*
 * Maps types to register definitions through a tree of entries, each with a type, a register and
 * nested subtype entries. Lookups in either direction search the tree depth-first, return the
 * first match and log an error when none is found.
 */
using System;
using System.Collections.Generic;
using Sirenix.Serialization;
using Sirenix.Utilities;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    [Serializable]
    public class TypesRegistersData<T>
    {
        [SerializeField]
        private bool _includeBaseType;

        [SerializeField]
        private bool _excludeAbstract;

        [OdinSerialize]
        private List<TypeRegister> _typeRegisters = new List<TypeRegister>();

        public RegisterDefinitionSO GetRegisterByType(Type p_itemType)
        {
            RegisterDefinitionSO register = GetRegisterInSubtype(p_itemType, _typeRegisters);
            // Returns null after logging, so callers must handle a missing register.
            if (register == null)
            {
                Debug.LogError($"Failed to find register for type \"{p_itemType.GetNiceName()}\"!");
            }

            return register;
        }

        public Type GetTypeByRegister(RegisterDefinitionSO p_definition)
        {
            Type type = GetTypeInSubtype(p_definition, _typeRegisters);
            if (type == null)
            {
                Debug.LogError($"Failed to find type for register definition \"{p_definition.FormattedName}\"!");
            }

            return type;
        }

        /// <summary>
        /// Pre-order search: an entry is compared before its subtypes, so a match deep inside an
        /// earlier entry wins over a later sibling. Types are compared exactly, so a derived type
        /// matches only if it has its own entry.
        /// </summary>
        private RegisterDefinitionSO GetRegisterInSubtype(Type p_itemType, List<TypeRegister> p_types)
        {
            RegisterDefinitionSO result = null;
            foreach (TypeRegister typeRegister in p_types)
            {
                if (typeRegister.Type == p_itemType)
                {
                    return typeRegister.Register;
                }

                result = GetRegisterInSubtype(p_itemType, typeRegister.Subtypes);
                if (result != null)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Mirror of the type search, matching by register reference; if one register appears under
        /// several types, the first in pre-order is returned.
        /// </summary>
        private Type GetTypeInSubtype(RegisterDefinitionSO p_definition, List<TypeRegister> p_types)
        {
            Type result = null;
            foreach (TypeRegister typeRegister in p_types)
            {
                if (typeRegister.Register == p_definition)
                {
                    return typeRegister.Type;
                }

                result = GetTypeInSubtype(p_definition, typeRegister.Subtypes);
                if (result != null)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Tree node whose subtype list starts empty, both from its initializer and from the
        /// constructor.
        /// </summary>
        [Serializable]
        private class TypeRegister
        {
            [OdinSerialize, HideInInspector]
            private Type _type;

            [SerializeField]
            private RegisterDefinitionSO _register;

            [OdinSerialize]
            private List<TypeRegister> _subtypes = new List<TypeRegister>();

            /// <summary>
            /// True for leaf entries with no subtypes.
            /// </summary>
            private bool _isListEmpty => _subtypes.Count == 0;

            /// <summary>
            /// Shortens the full type name for display by dropping the "ElleLia.VF." prefix.
            /// </summary>
            private string _typeName => _type.GetNiceFullName().Replace("ElleLia.VF.", "");

            public Type Type => _type;

            public RegisterDefinitionSO Register => _register;

            public List<TypeRegister> Subtypes => _subtypes;

            public TypeRegister(Type p_type)
            {
                _type = p_type;
                _subtypes = new List<TypeRegister>();
            }
        }
    }
}
