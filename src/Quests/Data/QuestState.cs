/*
 * Defines the four states a quest can hold: pending, tracking, completed or failed.
 */
namespace ElleLia.Core.Quests.Data
{
    public enum QuestState
    {
        Pending,
        Tracking,
        Completed,
        Failed
    }
}
