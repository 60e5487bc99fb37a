/*
 * Provides test managers that count the calls their container makes to initialize, tick, dispose,
 * enable and disable them, and installers that bind them. The assembly attribute turns off
 * parallel test runs, so tests that read static lists such as AkSoundEngine's run one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using UnityEngine;
using Zenject;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ElleLia.Core.Tests
{
    /// <summary>A manager that counts the container's calls to it.</summary>
    public class Probe<TContainer> : LogicManager<TContainer>, IInitializeElement, ITickElement, IDisposeElement
        where TContainer : class, IContainer<IContainerElement<TContainer>>
    {
        public int Initialized, Ticks, Disposed;

        public Probe(TContainer p_container) : base(p_container)
        {
        }

        public virtual void InitializeElement() => Initialized++;
        public void TickElement() => Ticks++;
        public void DisposeElement() => Disposed++;
    }

    public sealed class ProjectProbe : Probe<IProjectContainer>
    {
        public ProjectProbe(IProjectContainer p_container) : base(p_container)
        {
        }
    }

    public sealed class SceneProbe : Probe<ISceneContainer>
    {
        public List<bool> ObjectsInitializedAtStart;

        public SceneProbe(ISceneContainer p_container) : base(p_container)
        {
        }

        public override void InitializeElement()
        {
            base.InitializeElement();
            // Records, for each scene object, whether its container was already initialized when
            // the scene probe initialized, so a test can check that order. Every object is cast to
            // ObjectContainer.
            ObjectsInitializedAtStart = Container.Objects.Select(o => ((ObjectContainer) o).IsInitialized).ToList();
        }
    }

    public sealed class ObjectProbe : Probe<IObjectContainer>, ISwitchableElement
    {
        public int Enabled, Disabled;

        public ObjectProbe(IObjectContainer p_container) : base(p_container)
        {
        }

        public void EnableElement() => Enabled++;
        public void DisableElement() => Disabled++;
    }

    /// <summary>Binds a probe in the context it is installed into.</summary>
    public sealed class ProbeInstaller<T> : ScriptableObjectInstaller
    {
        /// <summary>
        /// NonLazy makes Zenject create the single probe during install, even though nothing
        /// requests it.
        /// </summary>
        public override void InstallBindings() => Container.Bind<T>().AsSingle().NonLazy();
    }

    public sealed class ObjectProbeInstaller : ObjectContainerInstaller
    {
        public ObjectProbe Probe { get; private set; }

        /// <summary>
        /// The probe is built directly for this installer's Container and kept in Probe for the
        /// test to read.
        /// </summary>
        public override void Install() => Probe = new ObjectProbe(Container);
    }
}
