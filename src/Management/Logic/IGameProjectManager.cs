/*
 * Declares a project-level manager exposing only a read-only player level.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.Core.Management.Logic
{
    public interface IGameProjectManager : ILogicManager<IProjectContainer>
    {
        int PlayerLevel { get; }
    }
}
