using ElleLia.Core.Quests.Data;

namespace ElleLia.Core.Quests.Logic
{
    /// <summary>
    /// Contract of instant quest steps, which act when enabled and complete at once.
    /// </summary>
    public interface ILogicNode : INode
    {
    }
}
