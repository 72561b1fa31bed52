/*
 * An empty extension of IDSensorTestBaseList; IDSensorWorkflowTestList derives from the same base.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DSensor
{
    public interface IDSensorTestList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DSensor.IDSensorTestBaseList
    {
    }
}
