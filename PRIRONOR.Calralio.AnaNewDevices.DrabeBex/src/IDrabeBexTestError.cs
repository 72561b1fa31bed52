/*
 * Declares two mutable shapes for test output: a step result with three text fields plus a numeric
 * status, and an error with five text fields and no status.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex
{
    public interface IDrabeBexTestStepResult
    {
        string ItemText1 { get; set; }

        string ItemText2 { get; set; }

        string ItemText3 { get; set; }

        uint Status { get; set; }
    }

    public interface IDrabeBexTestError
    {
        string ItemText1 { get; set; }

        string ItemText2 { get; set; }

        string ItemText3 { get; set; }

        string ItemText4 { get; set; }

        string ItemText5 { get; set; }
    }
}
