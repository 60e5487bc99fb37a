/*
 * Contract for a quest node: its type, its activation rule, a completion flag and the text of its
 * objective.
 */
using ElleLia.Core.Quests.Data;

namespace ElleLia.Core.Quests.Logic
{
    public interface IQuestNode : INode
    {
        QuestType Type { get; }
        QuestActivation ActivationType { get; }
        bool IsDone { get; }
        string GetObjectiveText();
    }
}
