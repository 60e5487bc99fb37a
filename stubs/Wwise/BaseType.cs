// Stand-in for Wwise's AK.Wwise.BaseType (Audiokinetic Wwise, not rebuilt): the base of the [Serializable]
// references (events, switches, RTPCs, states, banks) that the game sets in the inspector. Here a
// reference is only a serialized name; it is valid when it has one.
using System;
using UnityEngine;

namespace AK.Wwise
{
    [Serializable]
    public abstract class BaseType
    {
        [SerializeField] private string _name;

        public virtual string Name => _name;

        public bool IsValid() => !string.IsNullOrEmpty(_name);

        /// <summary>
        /// Host-only (not in Wwise, where the inspector picks the reference): gives this reference its
        /// Wwise name. Only the start (example/) and tests call it.
        /// </summary>
        public void SetName(string p_name) => _name = p_name;
    }
}
