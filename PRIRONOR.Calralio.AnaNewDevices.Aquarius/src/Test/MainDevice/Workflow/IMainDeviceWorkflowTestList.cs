/*
 * An empty extension of IMainDeviceTestBaseList, kept as a type separate from IMainDeviceTestList.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.MainDevice.Workflow
{
    public interface IMainDeviceWorkflowTestList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.MainDevice.IMainDeviceTestBaseList
    {
    }
}
