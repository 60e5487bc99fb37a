/*
 * Zenject installer asset that binds IInputSceneManager to a single, eagerly created
 * InputSceneManager. It passes in the layout flags to enable at start and whether the UI and
 * gameplay maps are swapped each frame.
 */
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Input.Logic
{
    [CreateAssetMenu(menuName = "Installers/Input/Scene Installer")]
    public class InputSceneInstaller : ScriptableObjectInstaller
    {
        [SerializeField] private InputLayout _enabledOnStart;
        [SerializeField] private bool _toggleBetweenUiAndGameplay;

        public override void InstallBindings()
        {
            Container.Bind<IInputSceneManager>().To<InputSceneManager>().AsSingle().WithArguments(_enabledOnStart,
                _toggleBetweenUiAndGameplay).NonLazy();
        }
    }
}
