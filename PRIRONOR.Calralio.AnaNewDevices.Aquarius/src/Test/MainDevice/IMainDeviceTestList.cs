/*
 * An empty extension of IMainDeviceTestBaseList; IMainDeviceWorkflowTestList derives from the same
 * base.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.MainDevice
{
    public interface IMainDeviceTestList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.MainDevice.IMainDeviceTestBaseList
    {
    }
}
