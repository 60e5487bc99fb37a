/*
 * Wraps every action of the UI map in controllers for navigation, looting, production, trading and
 * loading. Directional and axis inputs use typed controllers whose events carry the value read at
 * each phase. One action uses a hold controller for progress reporting, and the rest are plain
 * presses. The scene manager turns the map on and off through ActionMap, from the UI flag and
 * optionally from the per-frame swap with gameplay.
 */
using ElleLia.Core.Input.Data;
using UnityEngine;
using UnityEngine.InputSystem;
using BoolDelegate = ElleLia.Helpers.BoolDelegate;

namespace ElleLia.Core.Input.Logic
{
    public class UiInputLayout : IInputLayout
    {
        public InputController MouseLeftClick { get; }
        /// <summary>
        /// The Vector2 is read at call time through Value or passed with each phase event.
        /// </summary>
        public InputController<Vector2> Navigation { get; }
        public InputController NavigationHold { get; }
        public InputController ClosePanel { get; }
        public InputController Cancel { get; }
        public InputController Submit { get; }
        public InputController<float> MouseScroll { get; }

        public InputController LootingTake { get; }
        public InputController LootingTakeAll { get; }

        /// <summary>
        /// Float controllers whose phase events pass the axis reading taken from the callback
        /// context.
        /// </summary>
        public InputController<float> ProductionTab { get; }
        public InputController<float> ProductionAmount { get; }
        public InputController<float> ProductionList { get; }
        public InputController ProductionCraft { get; }

        public InputController TradeSubmit { get; }
        public InputController TradeEqualize { get; }
        
        public HoldInputController AssignPlayerHouse { get; }
        public InputController CompleteLoading { get; }

        public InputLayout Layout => InputLayout.UI;
        public InputActionMap ActionMap { get; }


        public UiInputLayout(ControlsInputAction.UI_MapActions p_actionsMap)
        {
            ActionMap = p_actionsMap.Get();

            MouseLeftClick = new InputController(p_actionsMap.MouseLeftClick);
            Navigation = new InputController<Vector2>(p_actionsMap.Navigation);
            NavigationHold = new InputController(p_actionsMap.NavigationHold);
            ClosePanel = new InputController(p_actionsMap.ClosePanel);
            Cancel = new InputController(p_actionsMap.Cancel);
            Submit = new InputController(p_actionsMap.Submit);
            MouseScroll = new InputController<float>(p_actionsMap.MouseScroll);

            LootingTake = new InputController(p_actionsMap.Looting_Take);
            LootingTakeAll = new InputController(p_actionsMap.Looting_TakeAll);
            
            ProductionTab = new InputController<float>(p_actionsMap.Production_Tab);
            ProductionAmount = new InputController<float>(p_actionsMap.Production_Amount);
            ProductionList =  new InputController<float>(p_actionsMap.Production_List);
            ProductionCraft = new InputController(p_actionsMap.Production_Craft);

            TradeSubmit = new InputController(p_actionsMap.Trade_Submit);
            TradeEqualize = new InputController(p_actionsMap.Trade_Equalize);
            
            // The only hold controller in this layout. It joins the shared tick list on
            // construction, so the manager's list must already exist.
            AssignPlayerHouse = new HoldInputController(p_actionsMap.Assign_Player_House);
            CompleteLoading = new InputController(p_actionsMap.Complete_Loading);
        }

        /// <summary>
        /// Removes the hold controller from the shared tick list.
        /// </summary>
        public void Dispose()
        {
            AssignPlayerHouse.Dispose();
        }
    }
}
