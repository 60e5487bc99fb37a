/*
 * A Zenject installer asset that binds IProjectAudioManager to one project-wide
 * ProjectAudioManager, built with the bank list set in the inspector.
 */
using System.Collections.Generic;
using AK.Wwise;
using ElleLia.Core.Architecture.Data;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Audio.Logic
{
    [CreateAssetMenu(fileName = "Project Audio Installer", menuName = "Audio/Installers/Project Audio Installer")]
    public class ProjectAudioInstallerSO : ScriptableObjectInstaller<ProjectAudioInstallerSO>
    {
        [SerializeField] private List<Bank> _banks;
        
        public override void InstallBindings()
        {
            // NonLazy builds the manager as soon as the container is built. WithArguments supplies
            // the bank list, and Zenject resolves the container argument.
            Container.Bind<IProjectAudioManager>().To<ProjectAudioManager>()
                     .AsSingle()
                     .WithArguments(_banks)
                     .NonLazy();
        }
    }
}
