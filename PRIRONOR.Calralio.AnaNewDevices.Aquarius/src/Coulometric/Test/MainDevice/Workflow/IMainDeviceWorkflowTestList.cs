/*
 * Declares an interface with no members and no base interface either.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Test.MainDevice.Workflow
{
    public interface IMainDeviceWorkflowTestList
    {
    }
}
