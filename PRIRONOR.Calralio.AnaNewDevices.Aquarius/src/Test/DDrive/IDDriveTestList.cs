/*
 * An empty extension of IDDriveTestBaseList; IDDriveWorkflowTestList derives from the same base.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DDrive
{
    public interface IDDriveTestList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DDrive.IDDriveTestBaseList
    {
    }
}
