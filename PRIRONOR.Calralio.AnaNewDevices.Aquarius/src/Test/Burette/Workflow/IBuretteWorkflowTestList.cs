/*
 * An empty extension of IBuretteTestBaseList, kept as a type separate from IBuretteTestList.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Burette.Workflow
{
    public interface IBuretteWorkflowTestList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Burette.IBuretteTestBaseList
    {
    }
}
