/*
 * Two Zenject installer assets set up the project-wide container and the per-scene container. Each
 * one binds its block signal manager and its signal bus as eager singletons. It then binds a
 * single container instance under its own interface and under the Zenject lifecycle interfaces, so
 * that one instance receives the initialize, tick, late tick, fixed tick and dispose calls. The
 * project installer also hands the DI container and the serialized database assets to its
 * container.
 */
using System.Linq;
using ElleLia.Core.Architecture.Data;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

namespace ElleLia.Core.Architecture.Logic
{
    [CreateAssetMenu(menuName = "Core/Architecture/Project Container Installer")]
    public sealed class ContainerProjectInstallerSO : ScriptableObjectInstaller
    {
        [field: SerializeField] public SerializedScriptableObject[] Databases { get; set; }

        public override void InstallBindings()
        {
            // Adds Zenject's signal bus bindings to this container before the signal types below
            // are bound.
            Installer<SignalBusInstaller>.Install(Container);
            Container.Bind<IProjectBlockSignalManager>().To<ProjectBlockSignalManager>().AsSingle().NonLazy();
            Container.Bind<ProjectSignalBus>().To<ProjectSignalBus>().AsSingle().NonLazy();
            // Cast throws InvalidCastException at install time if any assigned asset does not
            // implement IDatabase.
            var databases = Databases.Cast<IDatabase>().ToList();
            // Binding all six contract types to one AsSingle target makes Zenject route every
            // lifecycle callback to the same ProjectContainer.
            Container.Bind(typeof(IProjectContainer), typeof(IInitializable), typeof(ITickable),
                    typeof(ILateTickable), typeof(IFixedTickable), typeof(System.IDisposable))
                .To<ProjectContainer>().AsSingle().WithArguments(Container, databases.ToArray()).NonLazy();
        }
    }

    [CreateAssetMenu(menuName = "Core/Architecture/Scene Container Installer")]
    public sealed class ContainerSceneInstallerSO : ScriptableObjectInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<ISceneBlockSignalManager>().To<SceneBlockSignalManager>().AsSingle().NonLazy();
            Container.Bind<SceneSignalBus>().To<SceneSignalBus>().AsSingle().NonLazy();
            // The same single-instance binding as the project installer, without databases, for
            // the scene container.
            Container.Bind(typeof(ISceneContainer), typeof(IInitializable), typeof(ITickable),
                    typeof(ILateTickable), typeof(IFixedTickable), typeof(System.IDisposable))
                .To<SceneContainer>().AsSingle().NonLazy();
        }
    }
}
