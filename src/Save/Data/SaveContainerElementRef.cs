/*
 * Serializable pointer to one element of a save container inside a save file definition, valid
 * only when the file lists the container and the container has an element with the stored GUID.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Save.Logic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ElleLia.Core.Save.Data
{
    [Serializable]
    public class SaveContainerElementRef
    {
        public bool IsValid => IsElementInContainer();

        public Guid ElementGuid => _elementGuid;

        /// <summary>
        /// Builds "container/element" for a tab label; a missing container or element leaves that
        /// side of the slash empty.
        /// </summary>
        private string _tabTitle => _containerDefinition?.FormattedName + "/" +
                                    _containerDefinition?.GetElementByGUID(_elementGuid)?.FormattedName;

        [SerializeField] private SaveFileDefinitionSO _fileDefinition;

        [SerializeField] private SaveContainerDefinitionSO _containerDefinition;

        [OdinSerialize] private Guid _elementGuid;

        [SerializeField, HideInInspector] private bool _lockFileInspector;

        [SerializeField, HideInInspector] private bool _lockContainerInspector;

        [SerializeField, HideInInspector] private bool _lockElementInspector;

        private bool IsElementInContainer()
        {
            // Checks run from file to container to element; any missing link makes the reference
            // invalid.
            if (_fileDefinition == null || _containerDefinition == null)
            {
                return false;
            }

            if (!_fileDefinition.GetContainers().Contains(_containerDefinition))
            {
                return false;
            }

            if (_containerDefinition.GetElementByGUID(_elementGuid) == null)
            {
                return false;
            }

            return true;
        }

        private void OnContainerSetHandler()
        {
        }

        private System.Collections.IEnumerable GetContainersDropdown()
        {
            return null;
        }

        private void GetElementDropdown()
        {
        }
    }
}
