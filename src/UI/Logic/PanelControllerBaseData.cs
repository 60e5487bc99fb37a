/*
 * Struct that groups panel references, a parent PanelController, the scene container, a list of
 * tooltip controllers and AdditionalPanelData.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Data;

namespace ElleLia.Core.UI.Logic
{
    public struct PanelControllerBaseData
    {
        public PanelReferences UiPanel;
        public PanelController Parent;
        public ISceneContainer SceneContainer;
        public List<TooltipController> Tooltips;
        public AdditionalPanelData AdditionalPanelData;
    }
}
