using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Event = AK.Wwise.Event;

namespace ElleLia.Example
{
    /// <summary>
    /// The input and UI assets: the input installer with its start layouts, and the UI installer
    /// with a 1920x1080 canvas prefab that the designer helpers build. Its core panels are a HUD
    /// (shown at start), an inventory (a details sub-panel, three buttons, a start element and a
    /// navigation graph) that blocks a map, and an always-on-top menu, which opens when nothing
    /// closable is left open. It also has an item tooltip, and click sounds.
    /// </summary>
    public sealed partial class Game
    {
        public InputSceneInstaller InputInstaller { get; private set; }
        public GameObject CanvasPrefab { get; private set; }
        public UiAudioData UiAudio { get; } = new UiAudioData
        {
            ClickEvent = AnimationAudio.Wwise<Event>("UI_Click"), ClickNotEvent = AnimationAudio.Wwise<Event>("UI_Click_Denied")
        };
        public DefaultPanelControllerSchemeSO Hud, Inventory, Details, Map, Menu;

        private void CreateUiAssets()
        {
            InputInstaller = Assets.Create<InputSceneInstaller>("InputSceneInstaller",
                ("_enabledOnStart", InputLayout.Gameplay | InputLayout.UI | InputLayout.TogglePanels | InputLayout.EquipmentShortcuts));
            SceneInstallers.Add(InputInstaller);

            Details = Scheme("Details (SubPanel)", new PanelData());
            Inventory = Scheme("Inventory (Core Panel)", new PanelData {FadeInTime = 0.25f}, Details);
            Map = Scheme("Map (Core Panel)", new PanelData());
            Map.BlockingPanels = new PanelControllerSchemeSO[] {Inventory};
            Menu = Scheme("Menu (Core Panel)", new PanelData {IsAlwaysOnTop = true});
            Hud = Scheme("Hud (Core Panel)", new PanelData {ActiveOnStart = true});
            CanvasPrefab = CreateCanvasPrefab();

            SceneInstallers.Add(Assets.Create<UiSceneInstallerSO>("UiSceneInstaller", ("_mainCanvasPrefab", CanvasPrefab),
                ("_uiAudioData", UiAudio), ("_uiNavigationData", new UiNavigationData()),
                ("_uiPanelControllerSchemes", new PanelControllerSchemeSO[] {Hud, Inventory, Map, Menu}),
                ("_canBeClosePanels", new PanelControllerSchemeSO[] {Inventory, Map, Menu}), ("_panelToOpenOnAllClose", Menu)));
        }

        /// <summary>The scene's event system, which the UI needs.</summary>
        private static void AddEventSystem() => new GameObject("EventSystem").AddComponent<EventSystem>();

        /// <summary>
        /// Builds the canvas as the designer does: the canvas creator's panel and tooltip buttons,
        /// then the panels' and tooltip's own buttons, elements and settings.
        /// </summary>
        private static GameObject CreateCanvasPrefab()
        {
            var prefab = EngineHost.CreatePrefab("Main Canvas");
            var canvasTransform = prefab.AddComponent<RectTransform>();
            canvasTransform.sizeDelta = new Vector2(1920f, 1080f);
            canvasTransform.position = new Vector3(960f, 540f, 0f);
            var creator = prefab.AddComponent<CanvasCreator>();
            creator.UiCanvas = new UiCanvas(canvasTransform) {CorePanels = new List<PanelCreator>(), Tooltips = new List<TooltipCreator>()};
            prefab.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920f, 1080f);

            foreach (var name in new[] {"Hud", "Inventory", "Map", "Menu"})
            {
                Press(creator, "CreatePanel", name);
                Serialized(creator.UiCanvas.CorePanels.Last());
            }

            var inventory = creator.UiCanvas.CorePanels[1];
            inventory.PanelTransform.sizeDelta = new Vector2(800f, 600f);
            Press(inventory, "CreateSubpanel", "Details");
            Serialized(inventory.Subpanels[0]);
            inventory.PanelElements = new[] {Element(inventory, "Sword", -100f), Element(inventory, "Shield", 100f), Element(inventory, "Close", 300f)};
            inventory.ValidateData();
            Assets.Fill(inventory, ("_startActiveElement", ((List<string>) Press(inventory, "GetPossibleActiveElements"))[0]));

            var (sword, shield) = (inventory.PanelElements[0], inventory.PanelElements[1]);
            creator.UiCanvas.NavigationContainer = Assets.Create<NavigationContainer>("Inventory_Navigation");
            creator.UiCanvas.NavigationContainer.NodeDatas.Add(new NavigationNodeData {GUID = sword.ElementGUID, ExitRightGUID = shield.ElementGUID});
            creator.UiCanvas.NavigationContainer.NodeDatas.Add(new NavigationNodeData {GUID = shield.ElementGUID, ExitLeftGUID = sword.ElementGUID});

            Press(creator, "CreateTooltip", "Item");
            var tooltip = creator.UiCanvas.Tooltips[0];
            tooltip.Texts = new List<TextMeshProUGUI>();
            tooltip.Images = new List<Image>();
            Press(tooltip, "CreateText", "Title");
            Press(tooltip, "CreateImage", "Icon");
            ((RectTransform) tooltip.transform).sizeDelta = new Vector2(300f, 100f);
            return prefab;
        }

        /// <summary>Presses one of a designer helper's inspector buttons.</summary>
        public static object Press(object p_helper, string p_button, params object[] p_arguments) =>
            p_helper.GetType().GetMethod(p_button, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p_helper, p_arguments);

        /// <summary>A new panel's lists, which the editor's serializer makes empty rather than null.</summary>
        private static void Serialized(PanelCreator p_panel)
        {
            p_panel.Subpanels = new List<PanelCreator>();
            p_panel.PanelElements = new UiElement[0];
        }

        /// <summary>A selectable button element of a panel, on the panel's middle row.</summary>
        private static UiElement Element(PanelCreator p_panel, string p_name, float p_x)
        {
            var button = new GameObject(p_name, typeof(RectTransform), typeof(Image), typeof(Button));
            var rect = (RectTransform) button.transform;
            rect.SetParent(p_panel.PanelTransform, false);
            rect.anchoredPosition = new Vector2(p_x, 0f);
            return Assets.Fill(new UiElement(), ("_transform", rect), ("_isSelectable", true),
                ("_elementReferences", new[] {new UiElement.ElementReferences {RefName = p_name, Reference = button.GetComponent<Button>()}}));
        }

        private static DefaultPanelControllerSchemeSO Scheme(string p_panelName, PanelData p_data, params PanelControllerSchemeSO[] p_subPanels)
        {
            var scheme = Assets.Create<DefaultPanelControllerSchemeSO>(p_panelName);
            scheme.PanelName = p_panelName;
            scheme.PanelData = p_data;
            scheme.SubPanelControllersSchemes = p_subPanels;
            return scheme;
        }
    }
}
