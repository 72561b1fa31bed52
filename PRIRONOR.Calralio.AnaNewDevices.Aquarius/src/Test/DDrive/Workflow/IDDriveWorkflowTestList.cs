/*
 * An empty extension of IDDriveTestBaseList, kept as a type separate from IDDriveTestList.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DDrive.Workflow
{
    public interface IDDriveWorkflowTestList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DDrive.IDDriveTestBaseList
    {
    }
}
