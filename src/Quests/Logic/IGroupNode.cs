/*
 * A quest node that also holds child QuestNode entries as an array.
 */
namespace ElleLia.Core.Quests.Logic
{
    public interface IGroupNode : IQuestNode
    {
        QuestNode[] QuestNodes { get; }
    }
}
