/*
 * Holds one pump test step's result as a settable identifier text and integer status.
 */
namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule
{
    public class Ql3PumpTestStepResult : IQl3PumpTestStepResult
    {
        #region Public Properties

        public string IdentifierText { get; set; }

        public int Status { get; set; }

        #endregion Public Properties
    }
}
