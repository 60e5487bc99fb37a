/*
 * Helpers for entity IDs: a test of the dynamic flag in the low 32 bits of a 64-bit ID, and a GUID
 * picker that refuses any GUID already held by an entity in the given list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElleLia.Core.Architecture.Data
{
    public static class EntitiesUtils
    {
        /// <summary>
        /// The highest bit of the entity's parameters (the low 32 bits of its ID) marks it as dynamic.
        /// </summary>
        public static bool IsEntityDynamic(UlongID p_entityID) => ((p_entityID.Uint2 >> 31) & 0x01) != 0;
        
        /// <summary>
        /// An empty p_guid draws random GUIDs until one is unused. Otherwise new Guid parses the
        /// text, throwing FormatException on bad input, and a parsed GUID already in use throws
        /// ArgumentException.
        /// </summary>
        public static Guid GetNewGuid(List<IEntity> p_entities, uint p_params, string p_guid)
        {
            Guid guid;

            if (string.IsNullOrEmpty(p_guid))
            {
                do
                {
                    guid = Guid.NewGuid();
                }
                while (p_entities.Any(x => x.GUID == guid));
            }
            else
            {
                guid = new Guid(p_guid);
            }

            if (p_entities.Any(x => x.GUID == guid))
            {
                throw new ArgumentException("Sent guid is already in usage!");
            }

            return guid;
        }
    }
}
