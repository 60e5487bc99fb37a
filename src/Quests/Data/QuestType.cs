/*
 * Classifies quest nodes as main, optional or hidden, read through IQuestNode.Type.
 */
namespace ElleLia.Core.Quests.Data
{
    public enum QuestType
    {
        Main,
        Optional,
        Hidden
    }
}
