/*
 * Executor data class formats; NoFormat is zero, so a default-initialized value means no format.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor
{
    public enum DataClassFormat
    {
        NoFormat = 0,
        TestFormat,
        AdjustFormat,
        ToolFormat,
        InterfaceTestFormat,
        InputsTestFormat,
        AdjustConductivityFormat
    }
}
