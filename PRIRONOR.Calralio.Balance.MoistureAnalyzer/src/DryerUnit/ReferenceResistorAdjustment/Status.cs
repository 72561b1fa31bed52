/*
 * Bundles a reference-resistor adjustment's state, error state and executor result into one
 * mutable value type, with a constructor that sets all three fields.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.ReferenceResistorAdjustment
{
    public struct Status
    {
        public ResistorAdjustmentState State;
        public ErrorState ErrorState;
        public ExecutorResult Result;

        public Status(ResistorAdjustmentState state, ErrorState errorState, ExecutorResult result)
        {
            State = state;
            ErrorState = errorState;
            Result = result;
        }
    }
}
