/*
 * An empty extension of IDSensorTestBaseList, kept as a type separate from IDSensorTestList.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DSensor.Workflow
{
    public interface IDSensorWorkflowTestList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DSensor.IDSensorTestBaseList
    {
    }
}
