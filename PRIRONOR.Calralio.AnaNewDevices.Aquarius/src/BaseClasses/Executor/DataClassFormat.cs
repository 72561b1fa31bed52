/*
 * Data class formats, where NoFormat is 0, so an unset format reads as NoFormat.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor
{
    public enum DataClassFormat
    {
        NoFormat,
        TestFormat,
        AdjustFormat,
        ToolFormat,
        InterfaceTestFormat,
        InputsTestFormat,
        AdjustConductivityFormat,
    }
}
