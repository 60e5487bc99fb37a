/*
 * Lists the conditions that set when a quest node becomes active.
 */
namespace ElleLia.Core.Quests.Data
{
    public enum QuestActivation
    {
        GameStart,
        QuestStart,
        PreviousStep
    }
}
