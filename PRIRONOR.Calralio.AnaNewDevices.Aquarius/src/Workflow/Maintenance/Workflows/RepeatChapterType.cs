/*
 * Identifies which repeat chapter was completed, as returned by GetCompletedRepeatChapter.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public enum RepeatChapterType 
    {
        None,

        Adjustment,

        FunctionalTest,

        DefineNextSteps
    }
}
