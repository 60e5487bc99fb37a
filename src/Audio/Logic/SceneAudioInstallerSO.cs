/*
 * A Zenject installer asset that binds ISceneAudioManager to one SceneAudioManager for the scene,
 * built with the SceneAudioData set in the inspector.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Audio.Data;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Audio.Logic
{
    [CreateAssetMenu(fileName = "Scene Audio Installer", menuName = "Audio/Installers/Scene Audio Installer")]
    public class SceneAudioInstallerSO : ScriptableObjectInstaller<SceneAudioInstallerSO>
    {
        [SerializeField] private SceneAudioData _sceneAudioData;
        
        public override void InstallBindings()
        {
            // NonLazy runs the constructor while the container builds, so the camera is found and
            // its listener disabled then.
            Container.Bind<ISceneAudioManager>().To<SceneAudioManager>()
                     .AsSingle()
                     .WithArguments(_sceneAudioData)
                     .NonLazy();
        }
    }
}
