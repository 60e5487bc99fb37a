/*
 * Loads the project's Wwise sound banks when the element is initialized and unloads them when it
 * is disposed. It also maps volume settings onto global RTPC values named after VolumeName
 * members.
 */
using System.Collections.Generic;
using AK.Wwise;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;

namespace ElleLia.Core.Audio.Logic
{
    public class ProjectAudioManager : LogicManager<IProjectContainer>, IProjectAudioManager
    {
        private readonly List<Bank> _banks;
        
        public ProjectAudioManager(IProjectContainer p_container, List<Bank> p_banks) : base(p_container)
        {
            _banks = p_banks;
        }

        public void InitializeElement()
        {
            LoadBanks();
        }

        public void DisposeElement()
        {
            UnloadBanks();
        }

        public void SetVolume(VolumeName p_volumeName, float p_currentValue, float p_maxValue)
        {
            // Turns the value into a percentage of its maximum. For example, 3 of 4 gives 75,
            // which is set as the global RTPC whose name is the VolumeName member's name.
            var finalValue = p_currentValue * 100f / p_maxValue;
            
            AkSoundEngine.SetRTPCValue(p_volumeName.ToString(), finalValue);
        }

        private void LoadBanks()
        {
            // A missing or empty bank list is logged as an error on load, while UnloadBanks
            // returns silently in the same case.
            if (_banks == null || _banks.Count == 0)
            {
                Debug.LogError("Audio banks doesn't exist!");
                return;
            }
            
            // Banks load in list order; unloading walks the list in the same order.
            for (var i = 0; i < _banks.Count; i++)
            {
                _banks[i].Load();
            }
        }

        private void UnloadBanks()
        {
            if (_banks == null || _banks.Count == 0)
            {
                return;
            }
            
            for (var i = 0; i < _banks.Count; i++)
            {
                _banks[i].Unload();
            }
        }
    }
}
