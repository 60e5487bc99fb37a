namespace ElleLia.Core.UI.Logic
{
    /// <summary>
    /// A panel with the base behaviour only: it shows and hides with its fades, stacks among its
    /// siblings and selects its start element.
    /// </summary>
    public class DefaultPanelController : PanelController
    {
        public DefaultPanelController(ref PanelControllerBaseData p_baseData) : base(ref p_baseData)
        {
        }
    }
}
