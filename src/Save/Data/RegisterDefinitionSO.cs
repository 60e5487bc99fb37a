/*
 * Asset holding a register's element layouts as an ordered list of version sets, where the last
 * entry counts as the current version, plus a flag for ignoring exceptions.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace ElleLia.Core.Save.Data
{
    [CreateAssetMenu(menuName = "Core/Save/Save Register Definition SO", fileName = "_Register_Definition")]
    public class RegisterDefinitionSO : SerializedScriptableObject
    {
        /// <summary>
        /// Both latest-set accessors read the final entry, so an empty list throws;
        /// LastElementsSetIndex returns that set's stored Index, not the list count.
        /// </summary>
        [OdinSerialize]
        protected List<RegisterElementsVersionSetDefinition> _elementsSets;

        /// <summary>[READ ONLY] Index of the latest version from elements sets list.</summary>
        internal uint LastElementsSetIndex => _elementsSets[_elementsSets.Count - 1].Index;

        /// <summary>Get the latest version of elements set.</summary>
        internal RegisterElementsVersionSetDefinition LatestElementsSet => _elementsSets[_elementsSets.Count - 1];

        internal List<RegisterElementsVersionSetDefinition> ElementsSets => _elementsSets;

        [SerializeField]
        private bool _ignoreExceptions;

        public bool IgnoreExceptions => _ignoreExceptions;

        /// <summary>
        /// Example: "Player_Data_SO" becomes "Player Data "; every "SO" in the name is removed, not
        /// only a suffix.
        /// </summary>
        public string FormattedName => name.Replace("_", " ").Replace("SO", "");
    }
}
