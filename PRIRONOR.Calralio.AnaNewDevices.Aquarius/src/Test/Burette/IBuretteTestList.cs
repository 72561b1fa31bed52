/*
 * An empty extension of IBuretteTestBaseList; IBuretteWorkflowTestList derives from the same base.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Burette
{
    public interface IBuretteTestList : PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.Burette.IBuretteTestBaseList
    {
    }
}
