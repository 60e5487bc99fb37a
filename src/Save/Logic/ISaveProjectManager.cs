using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.Core.Save.Logic
{
    /// <summary>
    /// Project manager that owns the game's save controller and ticks it.
    /// </summary>
    public interface ISaveProjectManager : ILogicManager<IProjectContainer>, ITickElement
    {
        /// <summary>
        /// Saves and loads the game's file; systems subscribe their save and load callbacks here.
        /// </summary>
        SaveController Controller { get; }
    }
}
