/*
 * Serialized content of one save file: a timestamp, one RegisterData per register instance, and
 * the root of the element metadata tree.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    [Serializable]
    internal class SaveFileData
    {
        [OdinSerialize]
        private long _lastOperatingTime;

        [OdinSerialize]
        private RegisterData[] _registersData;
        
        [OdinSerialize]
        private SaveElementMetadata _baseElementMetadata;

        public long LastOperatingTime => _lastOperatingTime;

        public RegisterData[] RegistersData => _registersData;

        public SaveElementMetadata BaseElementMetadata
        {
            get => _baseElementMetadata;
            set => _baseElementMetadata = value;
        }

        /// <summary>
        /// Empty file: no registers and a root metadata node with version 0, empty Guids, and not
        /// runtime created.
        /// </summary>
        public SaveFileData()
        {
            _registersData = Array.Empty<RegisterData>();
            _baseElementMetadata = new SaveElementMetadata(0, Guid.Empty, false, Guid.Empty, Guid.Empty);
        }

        public SaveFileData(long p_operatingTime, RegisterData[] p_registerData, SaveElementMetadata p_baseElementMetadata)
        {
            _lastOperatingTime = p_operatingTime;
            _registersData = p_registerData;
            _baseElementMetadata = p_baseElementMetadata;
        }

        public void RemoveRegisters(IList<Guid> p_guids)
        {
            // Builds a new array without the registers whose FileElementGuid is in the list,
            // keeping the order of the rest.
            _registersData = _registersData.Where(p_data => !p_guids.Contains(p_data.FileElementGuid)).ToArray();
        }

        /// <summary>
        /// RegisterData is a struct, so a changed copy, such as the one SetValue returns, only
        /// reaches the file once written back here.
        /// </summary>
        public void UpdateRegister(int p_index, RegisterData p_data)
        {
            _registersData[p_index] = p_data;
        }
    }
}
