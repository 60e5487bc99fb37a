/*
 * A Zenject installer asset that binds IDetectionSceneManager to one DetectionSceneManager,
 * created as soon as the scene container is built.
 */
using ElleLia.Core.Architecture.Data;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Detection.Logic
{
    [CreateAssetMenu(menuName = "Core/Detection/Detection Scene Installer")]
    public class DetectionSceneInstaller : ScriptableObjectInstaller<DetectionSceneInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<IDetectionSceneManager>().To<DetectionSceneManager>().AsSingle().NonLazy();
        }
    }
}
