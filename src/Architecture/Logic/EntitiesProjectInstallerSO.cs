/*
 * Binds the entities manager as an eager project singleton and passes it the serialized entities
 * config; Zenject resolves the container argument.
 */
using ElleLia.Core.Architecture.Data;
using UnityEngine;
using Zenject;


namespace ElleLia.Core.Architecture.Logic
{
    [CreateAssetMenu(menuName = "Core/Architecture/Entities/Entities Project Installer")]
    public class EntitiesProjectInstallerSO : ScriptableObjectInstaller
    {
        [SerializeField] private EntitiesConfigSO _entitiesConfig;

        public override void InstallBindings()
        {
            Container.Bind<IEntitiesProjectManager>().To<EntitiesProjectManager>().AsSingle().WithArguments(_entitiesConfig).NonLazy();
        }
    }
}
