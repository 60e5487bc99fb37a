/*
 * Scene-level statistics config holding the register definition; StatisticsSceneInstallerSO passes
 * it to StatisticsSceneManager, which exposes it as Config.
 */
using ElleLia.Core.Save.Data;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    [CreateAssetMenu(menuName = "Core/Statistics/Statistics Scene Config")]
    public class StatisticsSceneConfigSO : ScriptableObject
    {
        public RegisterDefinitionSO StatisticRegister => _statisticRegister;
        
        [SerializeField]
        private RegisterDefinitionSO _statisticRegister;
    }
}
