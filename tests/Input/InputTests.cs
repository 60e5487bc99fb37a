/*
 * Tests the scene input manager. Layouts are flags, each backed by an action map. A per-tick check
 * chooses between the UI and gameplay maps. Controllers wrap actions and raise phase events. Holds
 * report progress, and holding a device action switches which device's bindings count. Input is
 * driven with HostInput(group, pressed, value) on an action for one binding group, and time with
 * game.Step(count, delta). Actions built from a new ControlsInputAction are mapped back to the
 * manager's own instances through GetInputAction.
 */
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Input.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Example;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace ElleLia.Core.Tests.Input
{
    public class InputTests
    {
        private static IInputSceneManager Manager(Game p_game) => p_game.Scene.GetElement<IInputSceneManager>();

        /// <summary>Presses and releases an action on one device's bindings.</summary>
        public static void Press(InputAction p_action, object p_value = null, string p_group = "Keyboard")
        {
            // The value goes only with the press; the release sends none.
            p_action.HostInput(p_group, true, p_value);
            p_action.HostInput(p_group, false);
        }

        /// <summary>Holds a device map action until its hold completes, then lets it go.</summary>
        private static void Hold(Game p_game, InputAction p_action, string p_group)
        {
            // Five ticks of 0.25 s take the reported hold progress from 0 to 1, as the hold test
            // shows, so the hold completes before release.
            p_action.HostInput(p_group, true);
            p_game.Step(5, 0.25f);
            p_action.HostInput(p_group, false);
        }

        /// <summary>
        /// Returns IsLayoutEnabled for each layout, in the order given.
        /// </summary>
        private static bool[] Maps(IInputSceneManager p_input, params InputLayout[] p_layouts) =>
            p_layouts.Select(p_input.IsLayoutEnabled).ToArray();

        [Fact]
        public void LayoutsSwitchTheirMapsByFlagAndInputSwitchesThemAll()
        {
            // Collects the error logged when IsLayoutEnabled is asked about All.
            using var logs = new Logs();
            using var game = Game.Start();
            var input = Manager(game);
            var layouts = new[] {InputLayout.Gameplay, InputLayout.UI, InputLayout.TogglePanels, InputLayout.Cheat, InputLayout.EquipmentShortcuts};
            var atStart = input.GetEnabledLayout();
            var mapsAtStart = Maps(input, layouts);

            // Flags combine, so one call can disable UI and Gameplay together, while layouts left
            // out keep their state.
            input.EnableLayout(InputLayout.Cheat);
            input.DisableLayout(InputLayout.UI | InputLayout.Gameplay);
            var switched = input.GetEnabledLayout();
            var switchedMaps = Maps(input, layouts);
            // DisableInput turns every map off. EnableInput then restores the set from just
            // before, with Cheat on and UI off, not the start set.
            input.DisableInput();
            var disabled = Maps(input, layouts);
            input.EnableInput();

            Assert.Equal(InputLayout.Gameplay | InputLayout.UI | InputLayout.TogglePanels | InputLayout.EquipmentShortcuts, atStart);
            Assert.Equal(new[] {true, true, true, false, true}, mapsAtStart);
            Assert.Equal(InputLayout.TogglePanels | InputLayout.Cheat | InputLayout.EquipmentShortcuts, switched);
            Assert.Equal(new[] {false, false, true, true, true}, switchedMaps);
            Assert.Equal(new bool[5], disabled);
            Assert.Equal(switchedMaps, Maps(input, layouts));
            // All is not one layout: the query returns false and logs the "Failed to find" error
            // instead of checking every map.
            Assert.False(input.IsLayoutEnabled(InputLayout.All));
            Assert.Contains((LogType.Error, "Failed to find \"All\" input layout"), logs.Entries);
        }

        [Fact]
        public void EachTickTheUiAnswersTurnOnEitherTheUiOrTheGameplayMap()
        {
            // The installer flag is set before start. With it on, each tick the manager asks every
            // EnableUiInput handler and enables either UI or Gameplay, never both.
            using var game = Game.Start(g => Assets.Fill(g.InputInstaller, ("_toggleBetweenUiAndGameplay", true)));
            var input = Manager(game);

            // With no handlers the answer is false, so Gameplay is on and UI is off.
            game.Step();
            var noUi = Maps(input, InputLayout.UI, InputLayout.Gameplay);
            // One handler answering true is enough to turn UI on, even though another answers
            // false.
            input.EnableUiInput += () => true;
            input.EnableUiInput += () => false;
            game.Step();

            Assert.Equal(new[] {false, true}, noUi);
            Assert.Equal(new[] {true, false}, Maps(input, InputLayout.UI, InputLayout.Gameplay));
        }

        [Fact]
        public void ControllersRaiseThePhasesWithTheirValueAndNameTheirBinding()
        {
            using var game = Game.Start();
            var ui = Manager(game).UiInputLayout;
            var log = new List<string>();
            // A button controller raises started, performed, then the context event, then canceled
            // for one press and release.
            ui.ClosePanel.OnStarted += () => log.Add("started");
            ui.ClosePanel.OnPerformed += () => log.Add("performed");
            ui.ClosePanel.OnPerformedWithContext += _ => log.Add("context");
            ui.ClosePanel.OnCanceled += () => log.Add("canceled");
            // A value controller passes its Vector2 with each phase: on cancel the value is zero
            // and Value resets to zero.
            ui.Navigation.OnStarted += p_value => log.Add($"started {p_value}");
            ui.Navigation.OnPerformed += p_value => log.Add($"performed {p_value}");
            ui.Navigation.OnCanceled += p_value => log.Add($"canceled {p_value}");
            // The reference points at an action of a fresh ControlsInputAction; GetInputAction
            // must return the manager's own ClosePanel action for it.
            var reference = InputActionReference.Create(new ControlsInputAction().UI_Map.ClosePanel);

            Press(ui.ClosePanel.Action);
            ui.Navigation.Action.HostInput("Keyboard", true, new Vector2(0f, 1f));
            var held = ui.Navigation.Value;
            ui.Navigation.Action.HostInput("Keyboard", false);

            Assert.Equal(new[] {"started", "performed", "context", "canceled", "started (0.00, 1.00)", "performed (0.00, 1.00)", "canceled (0.00, 0.00)"}, log);
            Assert.Equal(new Vector2(0f, 1f), held);
            Assert.Equal(Vector2.zero, ui.Navigation.Value);
            Assert.Equal("Escape", ui.ClosePanel.ActionName);
            Assert.Same(ui.ClosePanel.Action, Manager(game).GetInputAction(reference));
        }

        [Fact]
        public void HoldReportsItsProgressEachTickZeroOnCancelAndPerformsWhenDone()
        {
            using var game = Game.Start();
            var hold = Manager(game).GameplayInputLayout.HoldInteraction;
            var progress = new List<float>();
            var performed = 0;
            // Progress is reported once per tick from the press. Three ticks then a release give
            // 0, 0.25, 0.5, then 0 on cancel. Five ticks give 0 up to 1 and one perform.
            hold.OnHoldProgress += progress.Add;
            hold.OnPerformed += () => performed++;

            hold.Action.HostInput("Keyboard", true);
            game.Step(3, 0.25f);
            hold.Action.HostInput("Keyboard", false);
            var canceled = progress.ToArray();
            var performedEarly = performed;
            // Only the progress list is cleared; performed keeps counting, so a total of 1 proves
            // the early release did not perform.
            progress.Clear();
            hold.Action.HostInput("Keyboard", true);
            game.Step(5, 0.25f);

            Assert.Equal(new[] {0f, 0.25f, 0.5f, 0f}, canceled);
            Assert.Equal(0, performedEarly);
            Assert.Equal(new[] {0f, 0.25f, 0.5f, 0.75f, 1f}, progress);
            Assert.Equal(1, performed);
        }

        [Fact]
        public void HoldingADeviceActionMasksTheOtherDevicesBindingsAndAnnouncesIt()
        {
            using var game = Game.Start();
            var input = Manager(game);
            var devices = new List<InputDeviceType>();
            var closes = 0;
            input.OnToggleDeviceType += devices.Add;
            input.UiInputLayout.ClosePanel.OnPerformed += () => closes++;
            // Holding ListenGamepad switches to the gamepad: keyboard presses of ClosePanel then
            // do nothing, and ActionName shows the gamepad binding, "Start". Holding
            // ListenKeyboard switches back to "Escape".
            var device = new ControlsInputAction().Toggle_Device_Map;
            var (gamepad, keyboard) = (input.GetInputAction(InputActionReference.Create(device.ListenGamepad)),
                input.GetInputAction(InputActionReference.Create(device.ListenKeyboard)));

            Hold(game, gamepad, "Gamepad");
            Press(input.UiInputLayout.ClosePanel.Action);
            var onGamepad = (input.UiInputLayout.ClosePanel.ActionName, closes);
            // This press uses the Gamepad group, and it is the only one counted.
            Press(input.UiInputLayout.ClosePanel.Action, p_group: "Gamepad");
            Hold(game, keyboard, "Keyboard");

            Assert.Equal(("Start", 0), onGamepad);
            Assert.Equal(1, closes);
            Assert.Equal(new[] {InputDeviceType.Gamepad, InputDeviceType.KeyboardAndMouse}, devices);
            Assert.Equal("Escape", input.UiInputLayout.ClosePanel.ActionName);
        }

        [Fact]
        public void EveryActionOfTheFiveLayoutsRaisesItsOwnControllerWhenPressed()
        {
            using var game = Game.Start();
            var input = Manager(game);
            // All is accepted by EnableLayout, turning on every map so each action below can
            // perform.
            input.EnableLayout(InputLayout.All);
            var performed = new Dictionary<string, int>();
            // Every public property of the five layout objects, except ActionMap and Layout, is
            // taken as a controller. Prefixing the layout type name keeps keys unique across
            // layouts; 60 controllers are expected.
            var controllers = new object[] {input.GameplayInputLayout, input.UiInputLayout, input.TogglePanelsInputLayout,
                    input.CheatInputLayout, input.EquipmentShortcutsInputLayout}
                .SelectMany(p_layout => p_layout.GetType().GetProperties().Where(p => p.Name != "ActionMap" && p.Name != "Layout")
                    .Select(p => (Name: p_layout.GetType().Name + p.Name, Controller: p.GetValue(p_layout)))).ToList();
            foreach (var (name, controller) in controllers)
            {
                performed[name] = 0;
                // Controllers have different types, so the handler is attached through reflection
                // on the shared OnPerformedWithContext event name.
                controller.GetType().GetEvent("OnPerformedWithContext").AddEventHandler(controller,
                    new System.Action<InputAction.CallbackContext>(_ => performed[name]++));
            }

            var actions = controllers.Select(c => (InputAction) c.Controller.GetType().GetProperty("Action").GetValue(c.Controller)).ToList();
            // All actions are pressed on Keyboard together, and one 1 s tick lets hold-type
            // actions complete. A count other than 1 means an action was missed or raised through
            // another controller.
            actions.ForEach(a => a.HostInput("Keyboard", true));
            game.Step(1, 1f);
            actions.ForEach(a => a.HostInput("Keyboard", false));

            Assert.Equal(60, controllers.Count);
            Assert.All(performed, p => Assert.Equal(1, p.Value));
        }

        [Fact]
        public void TheDeviceCanStillSwitchAfterInputIsDisabledAndEnabledAgain()
        {
            using var game = Game.Start();
            var input = Manager(game);
            var devices = new List<InputDeviceType>();
            input.OnToggleDeviceType += devices.Add;

            // The device-switch actions must work again after input is turned off and back on.
            input.DisableInput();
            input.EnableInput();
            Hold(game, input.GetInputAction(InputActionReference.Create(new ControlsInputAction().Toggle_Device_Map.ListenGamepad)), "Gamepad");

            Assert.Equal(new[] {InputDeviceType.Gamepad}, devices);
        }
    }
}
