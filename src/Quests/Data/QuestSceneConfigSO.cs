/*
 * Creatable config asset for quest scenes; it holds no fields.
 */
using UnityEngine;

namespace ElleLia.Core.Quests.Data
{
    [CreateAssetMenu(menuName = "Configs/Quest/Quest Scene Config", fileName = "Quest_Scene_Config")]
    public class QuestSceneConfigSO : ScriptableObject
    {
        
    }
}
