/*
 * Checks and upgrades a saved metadata tree and its register data against the current element
 * definitions. The checks walk the SaveElementMetadata tree recursively, looking each element's
 * DefinitionGuid up in the database's container and register maps; UpgradeData instead walks the
 * stored register list through a guid-to-metadata cache built from the tree. Conversions advance a
 * register one elements set at a time, and removals are gathered into a list and applied once at
 * the end, so indices into RegistersData stay valid during the walk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Save.Data;
using UnityEngine;

namespace ElleLia.Core.Save.Logic
{
    public static class SaveFileDataUtility
    { 
        /// <summary>
        /// An element is stale when its Version is below its container's Version or its register's
        /// LastElementsSetIndex; an element whose definition is in neither map counts as current,
        /// and one stale descendant makes the whole tree stale.
        /// </summary>
        internal static bool IsDataUpToDate(SaveElementMetadata p_elementMetadata, SaveElementsDatabaseSO p_elementsDatabase)
        {
            if(p_elementsDatabase.GuidToContainer.TryGetValue(p_elementMetadata.DefinitionGuid, out var containerDefinition))
            {
                if (p_elementMetadata.Version < containerDefinition.Version)
                {
                    return false;
                }
            }

            if(p_elementsDatabase.GuidToRegister.TryGetValue(p_elementMetadata.DefinitionGuid, out var registerDefinition))
            {
                if(p_elementMetadata.Version < registerDefinition.LastElementsSetIndex)
                {
                    return false;
                }
            }

            for (int i = 0; i < p_elementMetadata.SubElements.Count; i++)
            {
                if (!IsDataUpToDate(p_elementMetadata.SubElements[i], p_elementsDatabase))
                {
                    return false;
                }
            }

            return true;
        }

        internal static bool CanUpgradeData(SaveElementMetadata p_elementMetadata, SaveElementsDatabaseSO p_elementsDatabase)
        {
            // Containers have no conversion path here, so an older container version makes the
            // tree not upgradable.
            if (p_elementsDatabase.GuidToContainer.TryGetValue(p_elementMetadata.DefinitionGuid, out var containerDefinition))
            {
                if (p_elementMetadata.Version < containerDefinition.Version)
                {
                    return false;
                }
            }

            if (p_elementsDatabase.GuidToRegister.TryGetValue(p_elementMetadata.DefinitionGuid, out var registerDefinition))
            {
                // A register behind the latest set is upgradable only when no set after its
                // version is marked incompatible; one at or past the latest passes.
                if(p_elementMetadata.Version < registerDefinition.LastElementsSetIndex && !AbleToConvert(p_elementMetadata.Version, registerDefinition))
                {
                    return false;
                }
            }

            for (int i = 0; i < p_elementMetadata.SubElements.Count; i++)
            {
                if (!CanUpgradeData(p_elementMetadata.SubElements[i], p_elementsDatabase))
                {
                    return false;
                }
            }

            return true;
        }

        internal static void RemoveUnusedRegisters(SaveFileData p_data, SaveElementMetadata p_baseElementMetadata, SaveElementsDatabaseSO p_elementsDatabase)
        {
            // Drops stored registers whose file guid is not reachable from the given metadata
            // tree.
            List<Guid> guidsToRemove = GetGuidsToRemove(p_data, p_baseElementMetadata, p_elementsDatabase);
            p_data.RemoveRegisters(guidsToRemove);
        }

        internal static void UpgradeData(SaveFileData p_data, SaveElementsDatabaseSO p_elementsDatabase, bool p_resetIfIncompatible)
        {
            List<Guid> guidsToRemove = new ();
            Dictionary<Guid, SaveElementMetadata> guidToMetadataCache = new (1024);
            CacheGuidsToMetadata(p_data.BaseElementMetadata, guidToMetadataCache);

            // Each stored register is looked up by its file guid; registers without metadata are
            // logged and left as they are.
            for (int i = 0; i < p_data.RegistersData.Length; i++)
            {
                if(!guidToMetadataCache.TryGetValue(p_data.RegistersData[i].FileElementGuid, out SaveElementMetadata registerMetadata))
                {
                    Debug.LogError($"Failed to get metadata with guid \"{p_data.RegistersData[i].FileElementGuid}\"");
                    continue;
                }

                if(!p_elementsDatabase.GuidToRegister.TryGetValue(registerMetadata.DefinitionGuid, out var registerDefinition))
                {
                    Debug.LogError($"Failed to get definition with guid \"{registerMetadata.DefinitionGuid}\"");
                    // A register whose definition no longer exists is queued for removal.
                    guidsToRemove.Add(p_data.RegistersData[i].FileElementGuid);
                    continue;
                }

                // AbleToConvert runs before the version check, so an incompatible set after the
                // stored version stops the upgrade: the task throws unless reset is allowed, in
                // which case the register restarts from the latest set.
                if (!AbleToConvert(registerMetadata.Version, registerDefinition))
                {
                    if (!p_resetIfIncompatible)
                    {
                        throw new Exception("Failed to update data that is forward incompatible!");
                    }

                    ReplaceRegisterDataWithNew(p_data, registerMetadata, p_data.RegistersData[i], i, registerDefinition, guidsToRemove);
                    continue;
                }

                if (registerDefinition.LastElementsSetIndex > registerMetadata.Version)
                {
                    var value = ConvertData(p_data.RegistersData[i], registerMetadata.Version, registerDefinition);
                    p_data.UpdateRegister(i, value.Item1);
                    Debug.Log($"Converted register data from version '{registerMetadata.Version}' to ''{value.Item2}'");
                    registerMetadata.Version = value.Item2;
                }
            }

            p_data.RemoveRegisters(guidsToRemove);

            // Fills the cache with every element of the tree, the root included; a repeated file
            // guid keeps the last element visited.
            void CacheGuidsToMetadata(SaveElementMetadata p_elementMetadata, Dictionary<Guid, SaveElementMetadata> p_cache)
            {
                p_cache[p_elementMetadata.FileElementGuid] = p_elementMetadata;
                for (int i = 0; i < p_elementMetadata.SubElements.Count; i++)
                {
                    CacheGuidsToMetadata(p_elementMetadata.SubElements[i], p_cache);
                }
            }
        }

        private static List<Guid> GetGuidsToRemove(SaveFileData p_data, SaveElementMetadata p_baseElementMetadata, SaveElementsDatabaseSO p_elementsDatabase)
        {
            List<Guid> guids = new List<Guid>(1024);
            HashSet<Guid> guidsInMetadata = new HashSet<Guid>(1024);
            GetGuidsFromSubElements(p_baseElementMetadata, guidsInMetadata);
            // A register is kept only if its file guid was collected from the tree below.
            foreach(var registerData in p_data.RegistersData)
            {
                if(!guidsInMetadata.Contains(registerData.FileElementGuid))
                {
                    guids.Add(registerData.FileElementGuid);
                }
            }

            return guids;

            void GetGuidsFromSubElements(SaveElementMetadata p_elementMetadata, HashSet<Guid> p_guids)
            {
                // An element whose definition is in neither map is not added and its subtree is
                // not walked, so register data stored under any of those file guids ends up in the
                // removal list.
                if (!p_elementsDatabase.GuidToContainer.ContainsKey(p_elementMetadata.DefinitionGuid) && !p_elementsDatabase.GuidToRegister.ContainsKey(p_elementMetadata.DefinitionGuid))
                {
                    Debug.LogError($"Definition with guid \"{p_elementMetadata.DefinitionGuid}\" was not found!!");
                    return; // Definition is missing, its expected that sub elements cannot be found either, so not trying to remove them
                }

                p_guids.Add(p_elementMetadata.FileElementGuid);
                for (int i = 0; i < p_elementMetadata.SubElements.Count; i++)
                {
                    GetGuidsFromSubElements(p_elementMetadata.SubElements[i], p_guids);
                }
            }
        }

        private static Tuple<RegisterData, uint> ConvertData(RegisterData p_data, uint p_version, RegisterDefinitionSO p_definition)
        {
            // Each call applies exactly one step, the set at p_version + 1: starting at version 1
            // with LastElementsSetIndex 3, this call applies set 2 and the recursion applies set
            // 3, returning the data with version 3.
            p_version++;
            var convertersSet = p_definition.ElementsSets[(int)p_version].ConvertersSet;
            RegisterData newData = new RegisterData(convertersSet.NewSet, p_data);
            for(int i = 0; i < convertersSet.Converters.Length; i++)
            {
                var elementCurrentData = p_data.GetRawElement(convertersSet.Converters[i].PrevElement.ID);
                // NONE is logged and skipped, leaving that new element untouched; CONVERT_VALUE
                // runs the asset converter on the old raw value and stores it under the new
                // element's ID; OVERRIDE copies the old raw element over the new one unchanged.
                switch(convertersSet.Converters[i].ConverterAction)
                {
                    case RegisterElementVersionConverterData.ConverterActionEnum.NONE:
                        Debug.LogError("Failed to convert register data iwth convertion action set to \"NONE\"");
                        break;

                    case RegisterElementVersionConverterData.ConverterActionEnum.CONVERT_VALUE:
                        var elementNewData = newData.GetRawElement(convertersSet.Converters[i].NewElement.ID);
                        SaveElementTypeConverterSO converter = convertersSet.Converters[i].TypeConverter;
                        elementNewData.RawValue = converter.Convert(elementCurrentData.RawValue);
                        newData.SetRawElement(convertersSet.Converters[i].NewElement.ID, elementNewData);
                        break;

                    case RegisterElementVersionConverterData.ConverterActionEnum.OVERRIDE:
                        newData.SetRawElement(convertersSet.Converters[i].NewElement.ID, elementCurrentData);
                        break;
                }
            }

            // Recursion continues until the version reaches LastElementsSetIndex, so the returned
            // version is that index.
            if(p_definition.LastElementsSetIndex > p_version)
            {
                var set = ConvertData(newData, p_version, p_definition);
                newData = set.Item1;
                p_version = set.Item2;
            }

            return new Tuple<RegisterData, uint>(newData, p_version);
        }

        /// <summary>
        /// Scans every set after p_version up to the end of ElementsSets, so one incompatible set
        /// anywhere ahead blocks conversion: from version 1 with four sets, an incompatible set 3
        /// gives false, while one at set 1 does not matter.
        /// </summary>
        private static bool AbleToConvert(uint p_version, RegisterDefinitionSO p_definition)
        {
            for (uint i = p_version + 1; i < p_definition.ElementsSets.Count; i++)
            {
                if (p_definition.ElementsSets[(int)i].IsIncompatible)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Resets a register that can't be converted: its metadata jumps to the latest set and its
        /// own data is rebuilt from LatestElementsSet under the same file guid.
        /// </summary>
        private static void ReplaceRegisterDataWithNew(SaveFileData p_data, SaveElementMetadata p_registerMetadata, RegisterData p_registerData, int p_registerIndex, RegisterDefinitionSO p_definition, List<Guid> p_guidsToRemove)
        {
            // Collects an element's file guid and every file guid below it.
            void GetSubElementGuids(SaveElementMetadata p_metadata, List<Guid> p_guids)
            {
                p_guids.Add(p_metadata.FileElementGuid);
                for(int i = 0; i < p_metadata.SubElements.Count; i++)
                {
                    GetSubElementGuids(p_metadata.SubElements[i], p_guids);
                }
            }

            // Stored data is keyed by file guid. The sub elements' data is removed after the upgrade
            // loop, so the indices it walks stay valid; the register's own data is replaced here.
            for (int i = 0; i < p_registerMetadata.SubElements.Count; i++)
            {
                GetSubElementGuids(p_registerMetadata.SubElements[i], p_guidsToRemove);
            }

            // Only the descendants' guids were queued, not the register's own, so the fresh data
            // written here survives the removal pass.
            p_registerMetadata.Version = p_definition.LastElementsSetIndex;
            p_data.UpdateRegister(p_registerIndex, new RegisterData(p_definition.LatestElementsSet, p_registerData.FileElementGuid));
        }
    }
}
