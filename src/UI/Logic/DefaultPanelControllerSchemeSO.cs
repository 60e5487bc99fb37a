using UnityEngine;

namespace ElleLia.Core.UI.Logic
{
    /// <summary>
    /// The plainest panel scheme: it builds a DefaultPanelController, which keeps the base panel
    /// behaviour as it is.
    /// </summary>
    [CreateAssetMenu(menuName = "Core/UI/Default Panel Controller Scheme", fileName = "Default_Panel_Controller_Scheme_SO")]
    public class DefaultPanelControllerSchemeSO : PanelControllerSchemeSO
    {
        public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData)
        {
            return new DefaultPanelController(ref p_baseData);
        }
    }
}
