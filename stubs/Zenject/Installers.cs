// Small working replacement for Zenject's installers (Extenject, not served on NuGet): plain installers
// run by Install(container), and ScriptableObject installers that a context runs with its container.
using UnityEngine;

namespace Zenject
{
    public abstract class InstallerBase
    {
        public DiContainer Container { get; internal set; }

        public abstract void InstallBindings();
    }

    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>, new()
    {
        public static void Install(DiContainer container) => new TDerived {Container = container}.InstallBindings();
    }

    public class ScriptableObjectInstallerBase : ScriptableObject
    {
        public DiContainer Container { get; internal set; }

        public virtual void InstallBindings()
        {
        }
    }

    public class ScriptableObjectInstaller : ScriptableObjectInstallerBase
    {
    }

    public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller
        where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }
}
