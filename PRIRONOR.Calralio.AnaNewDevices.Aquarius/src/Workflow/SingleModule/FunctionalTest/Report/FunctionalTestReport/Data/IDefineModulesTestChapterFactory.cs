/*
 * Adds no members; gives the base Aquarius test chapter factory contract a separate define-modules
 * type.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.FunctionalTestReport.Data
{
    public interface IDefineModulesTestChapterFactory : IAquariusBaseTestChapterFactory
    {
    }
}
