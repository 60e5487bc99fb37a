/*
 * Scene settings for the effects manager: which tick drives effect updates, and which save
 * container element its state is stored under.
 */
using ElleLia.Core.Save.Data;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace ElleLia.Core.Effects.Data
{
    [CreateAssetMenu(menuName = "Core/Effects/Effects Scene Config")]
    public class EffectsSceneConfigSO : SerializedScriptableObject
    {
        /// <summary>
        /// When true, controllers update only from the time manager's custom tick with a fixed
        /// step. When false, they update from TickElement with the frame delta.
        /// </summary>
        [SerializeField, Tooltip("Use custom tick form Evvovo Time system or use TickElement from Containers System instead")] private bool _useCustomTick;
        /// <summary>
        /// The same reference is used to subscribe and to unsubscribe the manager's save callbacks.
        /// </summary>
        [OdinSerialize] private SaveContainerElementRef _saveRef;

        public bool UseCustomTick => _useCustomTick;
        
        public SaveContainerElementRef SaveRef => _saveRef;
    }
}
