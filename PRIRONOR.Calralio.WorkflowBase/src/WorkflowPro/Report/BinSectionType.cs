/*
 * Gives the kinds of object a bin section can come from, named after workflow, chapter, item and
 * activity types. None comes first and is the default.
 */
namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report
{
    public enum BinSectionType
    {
        None,
        WorkflowBaseProExecutable,
        WorkflowBasePro,
        ChapterBasePro,
        IWorkflowItem,
        ICertificateWorkflowItem,
        ChecklistReportActivity,
        IReportActivity,
        IActivity
    }
}
