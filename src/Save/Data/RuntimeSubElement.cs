/*
 * Pairs the Guid of a register or container definition with the Guid of one runtime-created
 * instance; RegisterData adds and removes these by instance Guid.
 */
using System;
using UnityEngine;
using Sirenix.Serialization;

namespace ElleLia.Core.Save.Data
{
    [Serializable]
    internal struct RuntimeSubElement
    {
        [OdinSerialize]
        public Guid DefinitionGuid;
        [OdinSerialize]
        public Guid Guid;

        internal RuntimeSubElement(Guid p_definitionGuid, Guid p_guid)
        {
            DefinitionGuid = p_definitionGuid;
            Guid = p_guid;
        }
    }
}
