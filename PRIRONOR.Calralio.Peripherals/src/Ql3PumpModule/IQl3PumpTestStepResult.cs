/*
 * Describes one pump test step result as identifier text plus an integer status.
 */
namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule
{
    public interface IQl3PumpTestStepResult
    {
        string IdentifierText { get; }

        int Status { get; }
    }
}
