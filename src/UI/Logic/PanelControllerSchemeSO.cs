/*
 * ScriptableObject asset that describes a panel by name, data, nested sub-panel schemes and
 * blocking schemes; each subclass builds the matching PanelController from
 * PanelControllerBaseData.
 */
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.UI.Data;
using UnityEngine;

namespace ElleLia.Core.UI.Logic
{
    public abstract class PanelControllerSchemeSO : ScriptableObject
    {
        [SerializeField] public string PanelName;

        [SerializeField] internal PanelData PanelData;

        [SerializeField] internal PanelControllerSchemeSO[] SubPanelControllersSchemes;

        [SerializeField] internal PanelControllerSchemeSO[] BlockingPanels;

        public abstract PanelController CreatePanelController(ref PanelControllerBaseData p_baseData);
    }
}   
