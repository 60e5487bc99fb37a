/*
 * Describes how one element of an older version set maps into a newer one: an action, the previous
 * element, an optional new element and an optional type converter.
 */
using System;
using System.Collections;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    [Serializable]
    public class RegisterElementVersionConverterData
    {
        internal enum ConverterActionEnum
        {
            NONE,
            DISCARD,
            CONVERT_VALUE,
            OVERRIDE
        }

        [SerializeField]
        private ConverterActionEnum _converterAction;

        [SerializeReference,HideInInspector]
        private SaveElementData _prevElemenet;

        [SerializeField, SerializeReference]
        private SaveElementData _newElement;

        [OdinSerialize, HideInInspector]
        private SaveElementTypeConverterSO _typeConverter;

        internal SaveElementData PrevElement => _prevElemenet;

        /// <summary>
        /// DISCARD always counts as resolved and NONE never does; OVERRIDE needs only a new
        /// element, while CONVERT_VALUE needs both a new element and a type converter.
        /// </summary>
        internal bool Resolved => _converterAction == ConverterActionEnum.DISCARD || (_newElement != null &&
        ((_converterAction != ConverterActionEnum.NONE && _typeConverter is not null) || _converterAction == ConverterActionEnum.OVERRIDE));

        internal ConverterActionEnum ConverterAction
        {
            get => _converterAction;
            set => _converterAction = value;
        }

        internal SaveElementData NewElement
        {
            get => _newElement;
            set => _newElement = value;
        }

        internal SaveElementTypeConverterSO TypeConverter
        {
            get => _typeConverter;
            set => _typeConverter = value;
        }

        /// <summary>
        /// Only the previous element is set here; the action, new element and converter are
        /// assigned afterwards through the properties.
        /// </summary>
        internal RegisterElementVersionConverterData(SaveElementData p_register)
        {
            _prevElemenet = p_register;
        }

        private IEnumerable GetFreeRegistersDropdown()
        {
            return null; 
        }
    }
}
