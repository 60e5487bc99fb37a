/*
 * Wraps every action of the gameplay map in a controller, grouped by movement, camera,
 * interaction, combat and construction. Plain presses use InputController, and axes and the cursor
 * use InputController<float> or InputController<Vector2>, whose events carry the value read at
 * each phase. Hold actions use HoldInputController, which registers itself in a shared list that
 * the scene manager ticks each frame to report progress. The manager enables or disables the whole
 * map through ActionMap, and may also swap it against the UI map each frame. Dispose takes the
 * four hold controllers back out of the tick list.
 */
using ElleLia.Core.Input.Data;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ElleLia.Core.Input.Logic
{
   public class GameplayInputLayout : IInputLayout
   {
      /// <summary>
      /// Value reads the action at call time rather than caching the last event.
      /// </summary>
      public InputController<Vector2> MousePosition { get; }
      
      public InputController MovementMoveForward { get; }
      public InputController MovementMoveBackward { get; }
      public InputController MovementMoveLeft { get; }
      public InputController MovementMoveRight { get; }
      public InputController MovementCrouch { get; }
      public InputController MovementSprint { get; }
      public InputController MovementJump { get; }
      public InputController MovementWalk { get; }
      /// <summary>
      /// Float controllers pass the axis reading taken from the callback context to their started,
      /// performed and canceled events.
      /// </summary>
      public InputController<float> MovementLean { get; }
      public InputController<float> MouseY { get; }
      public InputController<float> MouseX { get; }
      public InputController<float> MouseScroll { get; }

      /// <summary>
      /// Each interaction has a press controller and a hold controller built on separate actions.
      /// Only the hold ones report OnHoldProgress while ticked.
      /// </summary>
      public InputController Interaction { get; }
      public HoldInputController HoldInteraction { get; }
      public InputController InteractionAlternative { get; }
      public HoldInputController HoldInteractionAlternative { get; }
      public InputController InteractionUseTool { get; }
      public HoldInputController HoldInteractionUseTool { get; }

      public InputController ToggleFocusMode { get; }
      public InputController CombatAim { get; }
      public InputController CombatAimShoot { get; }

      public InputController ConstructionCancel { get; }
      public InputController ConstructionPlace { get; }
      public InputController<float> ConstructionRotate { get; }
      public InputController ConstructionPanelActivation { get; }
      public InputController ConstructionPanelCancel { get; }
      public InputController ConstructionPanelNavigation { get; }
      /// <summary>
      /// A hold controller, so switching construction mode waits for the hold to be performed, and
      /// progress is reported while it runs.
      /// </summary>
      public HoldInputController ToggleConstructMode { get; }
      public InputController LargeResourceDrop { get; }


      public InputLayout Layout => InputLayout.Gameplay;
      public InputActionMap ActionMap { get; }


      public GameplayInputLayout(ControlsInputAction.Gameplay_MapActions p_actionsMap)
      {
         // The map object is what IsLayoutEnabled and RefreshLayout query and switch. The
         // individual actions below are only subscribed to.
         ActionMap = p_actionsMap.Get();
         
         MousePosition = new InputController<Vector2>(p_actionsMap.MousePosition);

         MovementMoveForward = new InputController(p_actionsMap.Movement_Move_Forward);
         MovementMoveBackward = new InputController(p_actionsMap.Movement_Move_Backward);
         MovementMoveLeft = new InputController(p_actionsMap.Movement_Move_Left);
         MovementMoveRight = new InputController(p_actionsMap.Movement_Move_Right);
         MovementCrouch = new InputController(p_actionsMap.Movement_Crouch);
         MovementSprint = new InputController(p_actionsMap.Movement_Sprint);
         MovementJump = new InputController(p_actionsMap.Movement_Jump);
         MovementWalk = new InputController(p_actionsMap.Movement_Walk);
         MovementLean = new InputController<float>(p_actionsMap.Movement_Lean);
         MouseY = new InputController<float>(p_actionsMap.Mouse_Y);
         MouseX = new InputController<float>(p_actionsMap.Mouse_X);
         MouseScroll = new InputController<float>(p_actionsMap.Mouse_Scroll);
         
         Interaction = new InputController(p_actionsMap.Interaction);
         // Each HoldInputController adds itself to the static instance list, so that list must
         // already exist when this constructor runs. The scene manager creates it before building
         // any layout.
         HoldInteraction = new HoldInputController(p_actionsMap.Interaction_Hold);
         InteractionAlternative = new InputController(p_actionsMap.Interaction_Alternative);
         HoldInteractionAlternative = new HoldInputController(p_actionsMap.Interaction_Alternative_Hold);
         InteractionUseTool = new InputController(p_actionsMap.Interaction_Use_Tool);
         HoldInteractionUseTool = new HoldInputController(p_actionsMap.Interaction_Use_Tool_Hold);

         ToggleFocusMode = new InputController(p_actionsMap.Toggle_Focus_Mode);
         CombatAim = new InputController(p_actionsMap.Combat_Aim);
         CombatAimShoot = new InputController(p_actionsMap.Combat_Aim_Shoot);

         ConstructionCancel = new InputController(p_actionsMap.Construction_Cancel);
         ConstructionPlace = new InputController(p_actionsMap.Construction_Place);
         ConstructionRotate = new InputController<float>(p_actionsMap.Construction_Rotate);
         ConstructionPanelActivation = new InputController(p_actionsMap.Construction_Panel_Activation);
         ConstructionPanelCancel = new InputController(p_actionsMap.Construction_Panel_Cancel);
         ConstructionPanelNavigation = new InputController(p_actionsMap.Construction_Panel_Navigation);
         LargeResourceDrop = new InputController(p_actionsMap.Large_Resource_Drop);
         ToggleConstructMode = new HoldInputController(p_actionsMap.Toggle_Construct_Mode);
      }

      /// <summary>
      /// Only the hold controllers need releasing, since only they sit in the shared tick list.
      /// Without this, the list would keep referencing them.
      /// </summary>
      public void Dispose()
      {
         HoldInteraction.Dispose();
         HoldInteractionAlternative.Dispose();
         HoldInteractionUseTool.Dispose();
         ToggleConstructMode.Dispose();
      }
   }
}
