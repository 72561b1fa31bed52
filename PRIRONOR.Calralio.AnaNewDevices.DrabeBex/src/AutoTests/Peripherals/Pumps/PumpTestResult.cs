/*
 * Holds one pump test result row: parameter description, value and tolerance criterion as display
 * strings, plus a boolean status.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.Pumps
{
    public struct PumpTestResult
    {
        public string ParameterDescription { get; set; }
        public string ValueString { get; set; }
        public string ToleranceCriterionString { get; set; }
        public bool PastFailedStatus { get; set; }
    }
}
