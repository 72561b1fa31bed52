/*
 * Names the gas flow adjustment states, from reset and start through two flow settings,
 * stabilisation and value entry to saving, testing and finishing.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.GasFlow
{
    public enum GasFlowAdjustmentState
    {
        ReadyState = 0,
        ResetMechanicsState = 1,
        /// <summary>
        /// From here on values are implicit and follow declaration order, so inserting a member
        /// shifts every later number; GasFlowAdjustmentSavedState comes out as 18.
        /// </summary>
        GasFlowAdjustmentFailedState,
        GasFlowAdjustmentStartedState,
        GasFlowAdjustmentSaveState,
        GasFlowAdjustmentSaveFailedState,
        GasFlowAdjustmentRunningState,
        GasFlowAdjustmentDoneState,
        ReadyToFinishState,
        FinishedState,
        GasFlowAdjustmentTestState,
        GasFlowAdjustmentSetFlowOneState,
        GasFlowAdjustmentSetFlowTwoState,
        GasFlowAdjustmentSetFlowFailedState,
        GasFlowAdjustmentStabilisationState,
        GasFlowAdjustmentStabilisationTwoState,
        GasFlowAdjustmentEnterFirstValueState,
        GasFlowAdjustmentEnterSecondValueState,
        GasFlowAdjustmentSavedState
    }
}
