/*
 * Exercises the UI layer of a started example game end to end: canvas and panel creation, panel
 * show/hide with fades and sibling order, the close key and fallback panel, keyboard and mouse
 * navigation, tooltips, drag and drop, click sounds, pointer elements and cursor locking. Each
 * test starts its own Game, optionally edits the assets in a setup callback before the scene
 * builds, and drives it by pressing input actions, moving the virtual mouse and stepping frames.
 * It then asserts on state captured along the way. Private state of the UI scene manager, such as
 * its tooltip list and navigation controller, is read through reflection where no public accessor
 * exists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.Management.Logic;
using ElleLia.Core.Tests.Input;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.Example;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace ElleLia.Core.Tests.UI
{
    /// <summary>
    /// Tests share no state: each one disposes its game through a using declaration, so panels,
    /// selection and sound posts from one test never reach another.
    /// </summary>
    public class UiTests
    {
        /// <summary>The screen points of the inventory's buttons on the 1920x1080 canvas.</summary>
        private static readonly Vector2 Sword = new Vector2(860f, 540f), Shield = new Vector2(1060f, 540f), Close = new Vector2(1260f, 540f);

        /// <summary>
        /// Fetches the scene's UI manager; every helper below goes through it or the input scene
        /// manager, so they are only valid while the game's scene is loaded.
        /// </summary>
        private static IUiSceneManager Ui(Game p_game) => p_game.Scene.GetElement<IUiSceneManager>();

        /// <summary>
        /// The UI input layout owns the actions for click, navigation and panel closing that the
        /// tests press.
        /// </summary>
        private static UiInputLayout Keys(Game p_game) => p_game.Scene.GetElement<IInputSceneManager>().UiInputLayout;

        /// <summary>
        /// Looks a panel up by its scheme's name as a DefaultPanelController, so it finds only
        /// panels built as that type; a scheme that builds another controller type is not found by
        /// it.
        /// </summary>
        private static PanelController Panel(Game p_game, PanelControllerSchemeSO p_scheme) =>
            Ui(p_game).GetPanel<DefaultPanelController>(p_scheme.PanelName);

        /// <summary>The inventory's elements by ID: 1 Sword, 2 Shield, 3 Close.</summary>
        private static UiElement Element(Game p_game, int p_id) => Panel(p_game, p_game.Inventory).PanelReferences.PanelElements[p_id];

        /// <summary>
        /// Moves the virtual mouse first and then presses the click action, so the click is
        /// evaluated at the new point and raycasts against whatever lies there.
        /// </summary>
        private static void Click(Game p_game, Vector2 p_at)
        {
            Mouse.current.HostSetPosition(p_at);
            InputTests.Press(Keys(p_game).MouseLeftClick.Action);
        }

        /// <summary>
        /// Presses navigation with only a horizontal value: 1 moves right through the element graph
        /// and -1 moves left.
        /// </summary>
        private static void Navigate(Game p_game, float p_x) => InputTests.Press(Keys(p_game).Navigation.Action, new Vector2(p_x, 0f));

        /// <summary>
        /// The manager exposes no tooltip accessor, so the private _tooltips list is read by
        /// reflection and its first entry taken; the example canvas holds a single tooltip, "Item
        /// (Tooltip)".
        /// </summary>
        private static TooltipController Tooltip(Game p_game) =>
            ((List<TooltipController>) typeof(UiSceneManager).GetField("_tooltips", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Ui(p_game)))[0];

        /// <summary>
        /// Reads the EventSystem's own selection, which lets tests check that the UI's navigation
        /// keeps it in step.
        /// </summary>
        private static GameObject Selected => EventSystem.current.currentSelectedGameObject;

        /// <summary>
        /// A later sibling is drawn above earlier ones in a Unity canvas, so being the last child
        /// of its parent means the panel renders on top.
        /// </summary>
        private static void AssertLast(PanelController p_panel) =>
            Assert.Equal(p_panel.PanelReferences.PanelTransform.parent.childCount - 1, p_panel.PanelReferences.PanelTransform.GetSiblingIndex());

        /// <summary>
        /// Checks the state right after scene start: the canvas is an instance rather than the
        /// prefab, only the HUD is active and fully visible, and every other panel, including the
        /// sub-panel, is inactive, transparent and has its object switched off.
        /// </summary>
        [Fact]
        public void TheCanvasIsBuiltAtSceneStartWithItsPanelsSubPanelAndHiddenTooltip()
        {
            using var game = Game.Start();
            var ui = Ui(game);
            var canvas = ui.UiCanvas.CanvasComponent;
            var (hud, inventory) = (Panel(game, game.Hud), Panel(game, game.Inventory));
            var details = inventory.SubPanels["Details (SubPanel)"];
            var tooltip = Tooltip(game).TooltipReferences.Transform;

            // Showing that the canvas is not the prefab object proves the manager instantiated the
            // prefab instead of using the asset directly.
            Assert.NotSame(game.CanvasPrefab, canvas.gameObject);
            Assert.Equal(new[] {hud}, ui.GetActivePanels());
            Assert.Equal((1f, true), (hud.PanelReferences.CanvasGroup.alpha, hud.PanelReferences.PanelTransform.gameObject.activeSelf));
            Assert.All(new[] {inventory, details, Panel(game, game.Map), Panel(game, game.Menu)}, p =>
                Assert.Equal((false, 0f, false), (p.IsActive, p.PanelReferences.CanvasGroup.alpha, p.PanelReferences.PanelTransform.gameObject.activeSelf)));
            // The Details sub-panel is expected to sit under the Inventory panel's transform, not
            // directly under the canvas.
            Assert.Same(inventory.PanelReferences.PanelTransform, details.PanelReferences.PanelTransform.parent);
            // Element order follows the dictionary's values, so this also pins the insertion order
            // Sword, Shield, Close that the IDs 1 to 3 rely on.
            Assert.Equal(new[] {"Sword", "Shield", "Close"}, inventory.PanelReferences.PanelElements.Values.Select(e => e.Transform.name));
            Assert.Equal(("Item (Tooltip)", 0f), (tooltip.name, tooltip.GetComponent<CanvasGroup>().alpha));
            // The reference screen is 1920x1080 at scale 1; the tooltip tests below change the
            // resolution from this base.
            Assert.Equal((new Vector2(1920f, 1080f), 1f), (ui.ScreenSize, ui.ScaleFactor));
        }

        /// <summary>
        /// Covers fading, blocking, forced showing and draw order in one sequence, because each
        /// step depends on which panels the previous ones left open.
        /// </summary>
        [Fact]
        public void PanelsFadeInOverFramesForceShowsAtOnceOnTopPanelsStayAboveAndBlockedPanelsWait()
        {
            using var game = Game.Start();
            var (inventory, map, menu) = (Panel(game, game.Inventory), Panel(game, game.Map), Panel(game, game.Menu));
            var activations = new List<bool>();
            // Records every activity change of the inventory; the expected sequence true, false,
            // true comes from the three inventory calls below, and fading frames add no entries.
            inventory.OnSetActive += activations.Add;

            // A plain show starts a fade; after one 0.125s step the alpha is expected at 0.75 with
            // the panel not yet active, and only after the second step is it at 1 and active.
            inventory.ShowHidePanel();
            game.Step(1, 0.125f);
            var halfway = (inventory.PanelReferences.CanvasGroup.alpha, inventory.IsActive);
            game.Step(1, 0.125f);
            var shown = (inventory.PanelReferences.CanvasGroup.alpha, inventory.IsActive);
            // While the inventory is open, a plain show of the map is refused; the two-flag call
            // below goes through anyway.
            map.ShowHidePanel(true);
            var blocked = map.IsActive;
            map.ShowHidePanel(true, true);
            var forced = map.IsActive;
            // Hiding map and inventory clears the block, so the plain show of the map that follows
            // succeeds, and map stays active to the end.
            map.ShowHidePanel(false);
            inventory.ShowHidePanel(false);
            map.ShowHidePanel(true);
            menu.ShowHidePanel(true);
            // The inventory is shown last, yet the assertions require sibling order map,
            // inventory, menu with menu as the last child, so the menu opened before it must stay
            // above it.
            inventory.ShowHidePanel(true, 0f, true);

            Assert.Equal((0.75f, false), halfway);
            Assert.Equal((1f, true), shown);
            Assert.Equal(new[] {true, false, true}, activations);
            Assert.False(blocked);
            Assert.True(forced);
            Assert.True(map.IsActive);
            var order = new[] {map, inventory, menu}.Select(p => p.PanelReferences.PanelTransform.GetSiblingIndex()).ToArray();
            Assert.Equal(order.OrderBy(i => i), order);
            Assert.Equal(menu.PanelReferences.PanelTransform.parent.childCount - 1, order[2]);
        }

        /// <summary>
        /// Menu is shown on top twice but hidden once. The HUD, shown on top afterwards, must end
        /// as the last sibling, which needs the repeated show to be counted a single time; a double
        /// count would leave the menu held above.
        /// </summary>
        [Fact]
        public void AnOnTopPanelShownAgainIsCountedOnce()
        {
            using var game = Game.Start();
            var (hud, menu) = (Panel(game, game.Hud), Panel(game, game.Menu));

            hud.ShowHidePanel(false, true);
            menu.ShowHidePanel(true, true);
            menu.ShowHidePanel(true, true);
            menu.ShowHidePanel(false, true);
            hud.ShowHidePanel(true, true);

            AssertLast(hud);
        }

        /// <summary>
        /// Menu is opened on top in the first scene, then scene 1 is loaded. A panel shown on top
        /// in the new scene must become the last sibling, so the count held by the unloaded scene
        /// has to be released.
        /// </summary>
        [Fact]
        public void TheOnTopCountOfAnUnloadedSceneIsGivenBack()
        {
            using var game = Game.Start();
            Panel(game, game.Menu).ShowHidePanel(true, true);

            game.Project.GetElement<IScenesProjectManager>().LoadScene(1);
            // One step lets the scene load complete before the new scene's panels are looked up.
            game.Step();
            Panel(game, game.Inventory).ShowHidePanel(true, true);

            AssertLast(Panel(game, game.Inventory));
        }

        /// <summary>
        /// Inventory is opened with a zero fade and map is forced on top, so map is the most
        /// recently opened closable panel.
        /// </summary>
        [Fact]
        public void TheCloseKeyHidesTheLastOpenedClosablePanelThenOpensTheFallback()
        {
            using var game = Game.Start();
            var (inventory, map, menu) = (Panel(game, game.Inventory), Panel(game, game.Map), Panel(game, game.Menu));
            var close = Keys(game).ClosePanel.Action;
            inventory.ShowHidePanel(true, 0f);
            map.ShowHidePanel(true, true);
            var shown = new List<bool[]>();

            // Four presses trace the stack: the first hides map, the second hides inventory, the
            // third finds nothing left to close and opens the menu as fallback, and the fourth
            // closes the menu again.
            for (var i = 0; i < 4; i++)
            {
                InputTests.Press(close);
                shown.Add(new[] {inventory.IsActive, map.IsActive, menu.IsActive});
            }

            Assert.Equal(new[] {new[] {true, false, false}, new[] {false, false, false}, new[] {false, false, true}, new[] {false, false, false}}, shown);
        }

        /// <summary>
        /// The active list is captured before DisableAllCorePanels so the two assertions compare
        /// the before and after sets.
        /// </summary>
        [Fact]
        public void PanelsAreFoundByNameAndActivityAndCorePanelsCloseAllButTheFallback()
        {
            using var game = Game.Start();
            var ui = Ui(game);
            var (hud, inventory, menu) = (Panel(game, game.Hud), Panel(game, game.Inventory), Panel(game, game.Menu));

            inventory.ShowHidePanel(true, 0f);
            menu.ShowHidePanel(true, 0f);
            var active = ui.GetActivePanels();
            // Disabling all core panels hides the HUD and inventory but leaves the menu open, the
            // same fallback panel the close key opens.
            ui.DisableAllCorePanels();

            Assert.Equal("Map (Core Panel)", ui.GetPanel<DefaultPanelController>("Map (Core Panel)").PanelName);
            // Without a name the lookup returns the first DefaultPanelController, which is the
            // HUD.
            Assert.Same(hud, ui.GetPanel<DefaultPanelController>());
            // An unknown name gives null rather than throwing.
            Assert.Null(ui.GetPanel<DefaultPanelController>("Shop"));
            Assert.Equal(new[] {hud, inventory, menu}, active);
            Assert.Equal(new[] {menu}, ui.GetActivePanels());
        }

        /// <summary>
        /// A minimal controller type that is not a DefaultPanelController, used to make a typed
        /// search pass over a panel it cannot match.
        /// </summary>
        private sealed class GamePanel : PanelController
        {
            public GamePanel(ref PanelControllerBaseData p_baseData) : base(ref p_baseData)
            {
            }
        }

        /// <summary>
        /// Scheme that builds a GamePanel instead of the default controller, so the inventory and
        /// its sub-panel schemes are created through this type.
        /// </summary>
        private sealed class GamePanelSchemeSO : PanelControllerSchemeSO
        {
            public override PanelController CreatePanelController(ref PanelControllerBaseData p_baseData) => new GamePanel(ref p_baseData);
        }

        /// <summary>
        /// The inventory scheme is swapped for a GamePanelSchemeSO with the same panel name and the
        /// Details sub-panel, and the installer's scheme list is refilled so the scene uses it.
        /// </summary>
        [Fact]
        public void APanelSearchedByNameSkipsTheSubPanelsOfAnotherName()
        {
            using var game = Game.Start(g =>
            {
                var inventory = Assets.Create<GamePanelSchemeSO>("Inventory", ("PanelName", g.Inventory.PanelName), ("SubPanelControllersSchemes", new PanelControllerSchemeSO[] {g.Details}));
                Assets.Fill(g.SceneInstallers.OfType<UiSceneInstallerSO>().Single(), ("_uiPanelControllerSchemes", new PanelControllerSchemeSO[] {g.Hud, inventory, g.Map, g.Menu}));
            });

            // Looking up the map by name must still succeed even though a differently named panel
            // with sub-panels now comes before it.
            Assert.Equal("Map (Core Panel)", Ui(game).GetPanel<DefaultPanelController>("Map (Core Panel)").PanelName);
        }

        /// <summary>
        /// Each element logs "+name" when selected and "-name" when unselected, so the list shows
        /// both the order and the pairing of selection changes.
        /// </summary>
        [Fact]
        public void NavigationStartsOnTheStartElementFollowsTheGraphAndTheMouseAndTheEventSystemFollows()
        {
            using var game = Game.Start();
            var selections = new List<string>();
            foreach (var element in Panel(game, game.Inventory).PanelReferences.PanelElements.Values)
            {
                element.OnSelect += (_, p_transform) => selections.Add("+" + p_transform.name);
                element.OnUnSelect += (_, p_transform) => selections.Add("-" + p_transform.name);
            }

            // A zero-time show makes the panel active at once, so the start element Sword is
            // selected before the first navigation press.
            Panel(game, game.Inventory).ShowHidePanel(true, 0f);
            Navigate(game, 1f);
            game.Step();
            var byKeys = Selected;
            Navigate(game, -1f);
            game.Step();
            // Clicking the Close button's screen point moves the selection there; two steps follow
            // before Selected is read.
            Click(game, Close);
            game.Step(2);

            // Right goes Sword to Shield, left goes back to Sword, and the click goes to Close,
            // with every change unselecting the previous element first.
            Assert.Equal(new[] {"+Sword", "-Sword", "+Shield", "-Shield", "+Sword", "-Sword", "+Close"}, selections);
            Assert.Same(Element(game, 2).Transform.gameObject, byKeys);
            Assert.Same(Element(game, 3).Transform.gameObject, Selected);
            // Navigation events of the EventSystem are expected to be switched off, so only the
            // UI's own navigation moves the selection.
            Assert.False(EventSystem.current.sendNavigationEvents);
        }

        /// <summary>
        /// Logs collects log output so the test can assert that no exception was logged while
        /// elements vanish under the selection.
        /// </summary>
        [Fact]
        public void ARemovedItemOrElementIsUnselectedAndNavigationGoesOn()
        {
            using var logs = new Logs();
            // The prefab needs a RectTransform because runtime elements are positioned through
            // anchoredPosition.
            var item = EngineHost.CreatePrefab("Item");
            item.AddComponent<RectTransform>();
            using var game = Game.Start(g =>
            {
                // Index 1 is the inventory's PanelCreator and element key 1 is Shield; turning on
                // runtime expansion makes the Shield element spawn copies of the Item prefab under
                // its own transform.
                var shieldInPrefab = g.CanvasPrefab.GetComponentsInChildren<PanelCreator>(true)[1].PanelElements[1];
                Assets.Fill(shieldInPrefab, ("_isRuntimeExpanding", true), ("_runtimePrefab", item), ("_runtimeInCreateTransform", shieldInPrefab.Transform));
            });
            var shield = Element(game, 2);
            var events = new List<string>();
            shield.OnSelect += (_, p_transform) => events.Add("+" + p_transform.name);
            shield.OnUnSelect += (_, p_transform) => events.Add("-" + p_transform.name);
            Panel(game, game.Inventory).ShowHidePanel(true, 0f);
            // Two runtime copies, A at the origin and B 50 units to the right, give navigation a
            // horizontal pair inside Shield.
            var (a, b) = (shield.AddRuntimeElement(), shield.AddRuntimeElement());
            (a.name, a.anchoredPosition, b.name, b.anchoredPosition) = ("A", Vector2.zero, "B", new Vector2(50f, 0f));

            Navigate(game, 1f);
            // A is destroyed while it may be selected; the next presses must go on without
            // throwing.
            shield.DestroyRuntimeElement(a);
            Navigate(game, 1f);
            Navigate(game, -1f);
            Navigate(game, 1f);
            shield.DestroyAllRuntimeElements();
            // The navigation controller is private, so it is read by reflection to remove the
            // Shield element from navigation directly.
            var navigation = (NavigationController) typeof(UiSceneManager).GetField("_navigationController", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Ui(game));
            navigation.RemoveSelectable(shield);
            game.Step();

            // Only four events are expected, +A, -A, +B and -B, so each destroyed or removed
            // element is unselected exactly once and nothing is selected at the end.
            Assert.Equal(new[] {"+A", "-A", "+B", "-B"}, events);
            Assert.DoesNotContain(logs.Entries, e => e.Type == LogType.Exception);
            Assert.Null(Selected);
        }

        /// <summary>
        /// The canvas prefab's core panel list is set to null before the scene builds; one tick
        /// must then pass without an exception being logged.
        /// </summary>
        [Fact]
        public void ACanvasWithoutCorePanelsTicks()
        {
            using var logs = new Logs();
            using var game = Game.Start(g => g.CanvasPrefab.GetComponent<CanvasCreator>().UiCanvas.CorePanels = null);

            game.Step();

            Assert.DoesNotContain(logs.Entries, e => e.Type == LogType.Exception);
        }

        /// <summary>
        /// The first click lands on an empty spot; the inventory then opens with Sword as the start
        /// element.
        /// </summary>
        [Fact]
        public void TheMouseMovesTheSelectionOffTheStartElement()
        {
            using var game = Game.Start();
            Click(game, new Vector2(100f, 100f));
            Panel(game, game.Inventory).ShowHidePanel(true, 0f);

            // Hovering Shield and then Close, with a step after each, must move the selection;
            // only Close ends up selected.
            Mouse.current.HostSetPosition(Shield);
            game.Step();
            Mouse.current.HostSetPosition(Close);
            game.Step();

            Assert.Equal(new[] {false, false, true}, new[] {1, 2, 3}.Select(i => Element(game, i).IsSelected));
        }

        /// <summary>
        /// Covers three placements: following the mouse, anchoring beside a control, and following
        /// the mouse after the screen size changes. A hidden tooltip must then stop following.
        /// </summary>
        [Fact]
        public void ATooltipShowsBesideItsControlOrFollowsTheMouseAndIsRescaledWithTheScreen()
        {
            using var game = Game.Start();
            var ui = Ui(game);
            var tooltip = Tooltip(game);
            var rect = tooltip.TooltipReferences.Transform;
            var invoker = new GameObject("Invoker", typeof(RectTransform)).GetComponent<RectTransform>();
            // The invoker stands near the right edge; both anchored results sit 200 to the left of
            // and 100 above the invoker, at x 1800 giving 1600 and at x 1700 giving 1500.
            invoker.position = new Vector3(1800f, 540f);
            var sizes = new List<(Vector2, Vector2)>();
            ui.OnScreenSizeChanged += (p_old, p_new) => sizes.Add((p_old, p_new));

            Mouse.current.HostSetPosition(new Vector2(100f, 100f));
            // After snapping to the mouse the tooltip keeps following it, so the move to (500,
            // 300) plus one step gives the followed position (665, 365).
            tooltip.ShowTooltipAndSnapToMouse();
            Mouse.current.HostSetPosition(new Vector2(500f, 300f));
            game.Step();
            var followed = rect.position;
            tooltip.ShowTooltip(invoker, SnapMode.Anchor);
            game.Step();
            var beside = (rect.position, rect.GetComponent<CanvasGroup>().alpha);
            invoker.position = new Vector3(1700f, 540f);
            // The anchored position is read without a step, so it is applied by ShowTooltip
            // itself.
            tooltip.ShowTooltip(invoker, SnapMode.Anchor);
            var nearTheEdge = rect.position;
            // Halving the resolution must raise OnScreenSizeChanged once with the old 1920x1080
            // and new 960x540 sizes, and the following snap is expected at (710, 140).
            Screen.SetCurrentResolution(960, 540);
            Mouse.current.HostSetPosition(new Vector2(800f, 100f));
            game.Step();
            tooltip.ShowTooltipAndSnapToMouse();
            game.Step();
            var rescaled = rect.position;
            // After hiding, a mouse move and a step must leave the tooltip where it was, with
            // alpha 0.
            tooltip.HideTooltip();
            Mouse.current.HostSetPosition(new Vector2(200f, 200f));
            game.Step();

            Assert.Equal((new Vector3(1600f, 640f), 1f), beside);
            Assert.Equal(new Vector3(1500f, 640f), nearTheEdge);
            Assert.Equal(new Vector3(665f, 365f), followed);
            Assert.Equal(new[] {(new Vector2(1920f, 1080f), new Vector2(960f, 540f))}, sizes);
            Assert.Equal(new Vector3(710f, 140f), rescaled);
            Assert.Equal((rescaled, 0f), (rect.position, rect.GetComponent<CanvasGroup>().alpha));
        }

        /// <summary>
        /// At 2880x1620, one and a half times the reference size, an anchored tooltip for an
        /// invoker at (2250, 650) is expected at (2525, 775), which depends on the tooltip's size
        /// after scaling.
        /// </summary>
        [Fact]
        public void AControlTooltipIsPlacedWithItsScaledSize()
        {
            using var game = Game.Start();
            Screen.SetCurrentResolution(2880, 1620);
            game.Step();
            var invoker = new GameObject("Invoker", typeof(RectTransform)).GetComponent<RectTransform>();
            invoker.position = new Vector3(2250f, 650f);

            Tooltip(game).ShowTooltip(invoker, SnapMode.Anchor);

            Assert.Equal(new Vector3(2525f, 775f), Tooltip(game).TooltipReferences.Transform.position);
        }

        /// <summary>
        /// A test draggable: a slot object with a RectTransform, a CanvasGroup and a "Params"
        /// child, whose drag callbacks do nothing so only the controller's own handling is
        /// observed.
        /// </summary>
        private sealed class Slot : IDraggable
        {
            public RectTransform RectTransform { get; }
            public CanvasGroup CanvasGroup { get; }
            public GameObject ParamsParent { get; } = new GameObject("Params");

            /// <summary>
            /// The slot is parented without keeping world position, and Params goes under the slot
            /// so the controller can hide it while dragging.
            /// </summary>
            public Slot(Transform p_parent)
            {
                var slot = new GameObject("Slot", typeof(RectTransform), typeof(CanvasGroup));
                RectTransform = (RectTransform) slot.transform;
                RectTransform.SetParent(p_parent, false);
                CanvasGroup = slot.GetComponent<CanvasGroup>();
                ParamsParent.transform.SetParent(RectTransform, false);
            }

            public void ResetDrag()
            {
            }

            public void OnBeginDrag(PointerEventData p_eventData)
            {
            }

            public void OnDrag(PointerEventData p_eventData)
            {
            }

            public void OnEndDrag(PointerEventData p_eventData)
            {
            }
        }

        /// <summary>
        /// Builds pointer data at a screen point for calling drag and pointer handlers directly,
        /// bypassing raycasts.
        /// </summary>
        private static PointerEventData Pointer(float p_x, float p_y) => new PointerEventData(EventSystem.current) {position = new Vector2(p_x, p_y)};

        /// <summary>
        /// Fade halves the alpha through FadeEffect 0.5 and Resize shrinks the width toward
        /// InventorySlotDeltaXResize, 40, over 0.5 seconds.
        /// </summary>
        [Fact]
        public void DragAndDropCarriesTheItemOverTheCanvasFadedAndShrunkThenPutsItBack()
        {
            using var game = Game.Start();
            var inventory = Panel(game, game.Inventory).PanelReferences.PanelTransform;
            var slot = new Slot(inventory);
            var drag = new DragAndDropController();
            var events = new List<string>();
            drag.OnBeginDrag += () => events.Add("begin");
            drag.OnEndDrag += () => events.Add("end");

            drag.BeginDrag(Pointer(900f, 600f), slot, inventory, new DragOptions
            {
                DragOption = DragOption.Fade | DragOption.Resize, FadeEffect = 0.5f, DraggedSlotResizeTime = 0.5f, InventorySlotDeltaXResize = 40
            });
            // At the start of a drag the slot is expected under the canvas root, at the pointer
            // (900, 600), at alpha 0.5 with Params hidden.
            var begun = (slot.RectTransform.parent, slot.RectTransform.position, slot.CanvasGroup.alpha, slot.ParamsParent.activeSelf, drag.IsDragging);
            drag.Drag(Pointer(1000f, 600f));
            drag.Update();
            // Forty steps give the resize time to finish; the slot is then expected at (960, 600)
            // with size 40 by 100.
            game.Step(40);
            var dragged = (slot.RectTransform.position, slot.RectTransform.sizeDelta);
            // Ending the drag must put the slot back under the inventory with alpha 1, Params
            // visible and its original 100 by 100 size, and each of the begin and end events fires
            // once.
            drag.EndDrag(Pointer(1000f, 600f));

            Assert.Equal((Ui(game).UiCanvas.CanvasComponent.transform, new Vector3(900f, 600f), 0.5f, false, true), begun);
            Assert.Equal((new Vector3(960f, 600f), new Vector2(40f, 100f)), dragged);
            Assert.Equal(((Transform) inventory, 1f, true, false, new Vector2(100f, 100f)),
                (slot.RectTransform.parent, slot.CanvasGroup.alpha, slot.ParamsParent.activeSelf, drag.IsDragging, slot.RectTransform.sizeDelta));
            Assert.Equal(new[] {"begin", "end"}, events);
        }

        /// <summary>
        /// Close's Button is made non-interactable, so clicking it must post the denied sound;
        /// counting from the current number of posts ignores sounds posted earlier.
        /// </summary>
        [Fact]
        public void AClickOverASelectablePostsTheClickOrTheDeniedSound()
        {
            using var game = Game.Start();
            Panel(game, game.Inventory).ShowHidePanel(true, 0f);
            Element(game, 3).Transform.GetComponent<Button>().interactable = false;
            var from = AkSoundEngine.Posts.Count;

            Click(game, Sword);
            Click(game, Close);
            // A click on empty space posts nothing, so exactly two names are expected.
            Click(game, new Vector2(100f, 100f));

            Assert.Equal(new[] {"UI_Click", "UI_Click_Denied"}, AkSoundEngine.Posts.Skip(from).Select(p => p.Name));
        }

        /// <summary>
        /// Entering sets IsEntered before OnEntered fires and exiting clears it before OnExited
        /// fires.
        /// </summary>
        [Fact]
        public void APointerElementReportsEnterAndExitAndTheCursorIsLockedAndFreed()
        {
            using var game = Game.Start();
            var pointer = new GameObject("Pointer").AddComponent<PointerElement>();
            var log = new List<string>();
            pointer.OnEntered += p => log.Add("entered " + p.IsEntered);
            pointer.OnExited += p => log.Add("exited " + p.IsEntered);

            pointer.OnPointerEnter(Pointer(0f, 0f));
            pointer.OnPointerExit(Pointer(0f, 0f));
            pointer.OnPointerEnter(Pointer(0f, 0f));
            // Deactivating the object while the pointer is inside is expected to report an exit,
            // giving the fourth log entry.
            pointer.gameObject.SetActive(false);
            // Turning the cursor off locks and hides it; turning it on frees and shows it again.
            PanelController.SetCursorAvailability(false);
            var locked = (Cursor.lockState, Cursor.visible);
            PanelController.SetCursorAvailability(true);

            Assert.Equal(new[] {"entered True", "exited False", "entered True", "exited False"}, log);
            Assert.Equal((CursorLockMode.Locked, false), locked);
            Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));
        }

        /// <summary>
        /// Checks the prefab's structure as built by the creator components: an overlay canvas with
        /// a raycaster, five panels in hierarchy order, each with a CanvasGroup and an Image, and a
        /// tooltip with a centered, auto-sized title and an icon.
        /// </summary>
        [Fact]
        public void TheDesignerHelpersMakeTheCanvasPanelsAndTooltipWithWhatTheRuntimeNeeds()
        {
            using var game = Game.Start();
            var canvas = game.CanvasPrefab;
            var panels = canvas.GetComponentsInChildren<PanelCreator>(true);
            var tooltip = canvas.GetComponentInChildren<TooltipCreator>(true);

            Assert.Equal(RenderMode.ScreenSpaceOverlay, canvas.GetComponent<Canvas>().renderMode);
            Assert.NotNull(canvas.GetComponent<GraphicRaycaster>());
            Assert.Equal(new[] {"Hud (Core Panel)", "Inventory (Core Panel)", "Details (SubPanel)", "Map (Core Panel)", "Menu (Core Panel)"}, panels.Select(p => p.PanelName));
            Assert.All(panels, p => Assert.True(p.PanelCanvasGroup != null && p.GetComponent<Image>() != null));
            // Only panels whose parent creator is the canvas creator count as core panels, so the
            // Details sub-panel, whose parent is the inventory's creator, is left out.
            Assert.Equal(canvas.GetComponent<CanvasCreator>().UiCanvas.CorePanels, panels.Where(p => p.ParentCanvasCreator != null));
            Assert.Same(panels[1], panels[2].ParentPanelCreator);
            Assert.Equal("0x0001", panels[1].StartActiveElementID);
            Assert.True(tooltip.GetComponent<CanvasGroup>() != null && tooltip.GetComponent<Image>() != null);
            Assert.Equal(("Title (Text)", "SimpleText", TextAlignmentOptions.Center, true, "Icon (Image)"),
                (tooltip.Texts[0].name, tooltip.Texts[0].text, tooltip.Texts[0].alignment, tooltip.Texts[0].enableAutoSizing, tooltip.Images[0].name));
        }

        /// <summary>
        /// The inventory's start element is cleared, so nothing is selected when it opens and the
        /// mouse rests over Sword.
        /// </summary>
        [Fact]
        public void TheFirstNavigationPressOnlySelectsAndAnElementWithoutANodeKeepsTheSelection()
        {
            using var logs = new Logs();
            using var game = Game.Start(g => Assets.Fill(g.CanvasPrefab.GetComponentsInChildren<PanelCreator>(true)[1], ("_startActiveElement", null)));
            Panel(game, game.Inventory).ShowHidePanel(true, 0f);
            Mouse.current.HostSetPosition(Sword);

            // The first press only selects the element under the pointer, Sword, instead of
            // moving; the second press then moves to Shield.
            Navigate(game, 1f);
            var first = (Element(game, 1).IsSelected, Element(game, 2).IsSelected);
            Navigate(game, 1f);
            var second = Element(game, 2).IsSelected;
            Click(game, Close);
            game.Step();
            // After the click selects Close, a left press must leave Close selected and log no
            // exception.
            Navigate(game, -1f);

            Assert.Equal((true, false), first);
            Assert.True(second);
            Assert.True(Element(game, 3).IsSelected);
            Assert.DoesNotContain(logs.Entries, e => e.Type == LogType.Exception);
        }

        /// <summary>
        /// After DisposeElement the close key must leave the inventory open and a click over Sword
        /// must post no sound, so the input handlers have been removed.
        /// </summary>
        [Fact]
        public void ADisposedUiNoLongerHearsTheCloseOrClickKeys()
        {
            using var game = Game.Start();
            Panel(game, game.Inventory).ShowHidePanel(true, 0f);
            var from = AkSoundEngine.Posts.Count;

            Ui(game).DisposeElement();
            InputTests.Press(Keys(game).ClosePanel.Action);
            Click(game, Sword);

            Assert.True(Panel(game, game.Inventory).IsActive);
            Assert.Equal(from, AkSoundEngine.Posts.Count);
        }

        /// <summary>
        /// The strip stretches across the canvas width with size delta -1720, so its width is 1920
        /// - 1720 = 200.
        /// </summary>
        [Fact]
        public void ADraggedStretchedItemKeepsItsSizeAndANullDraggableDoesNotStopTheDrag()
        {
            using var game = Game.Start();
            var root = Ui(game).UiCanvas.CanvasComponent.transform;
            var strip = new Slot(root);
            strip.RectTransform.anchorMin = new Vector2(0f, 0.5f);
            strip.RectTransform.anchorMax = new Vector2(1f, 0.5f);
            strip.RectTransform.sizeDelta = new Vector2(-1720f, 100f);
            var drag = new DragAndDropController();

            // Default options give a drag with no fade and no resize.
            drag.BeginDrag(Pointer(500f, 500f), strip, (RectTransform) root, default);
            var width = strip.RectTransform.rect.width;
            // Beginning a second drag with a null draggable must leave the first drag and its
            // draggable in place.
            drag.BeginDrag(Pointer(600f, 500f), null, (RectTransform) root, default);
            drag.Update();
            var dragged = (drag.IsDragging, drag.Draggable);
            drag.EndDrag(Pointer(600f, 500f));

            Assert.Equal(200f, width);
            Assert.Equal((true, (IDraggable) strip), dragged);
            // After the drag ends the strip keeps its stretched anchors and its -1720 size delta,
            // so its width stays 200.
            Assert.Equal((new Vector2(1f, 0.5f), new Vector2(-1720f, 100f), 200f), (strip.RectTransform.anchorMax, strip.RectTransform.sizeDelta, strip.RectTransform.rect.width));
        }
    }
}
