/*
 * Gives the stages of report creation, from waiting and creating through created, failed, missing
 * rights or finished.
 */
namespace PRIRONOR.Calralio.WorkflowBase.StdWfActivities.CreateReport
{
    public enum CreateReportState
    {
        WaitForCreating,
        Creating,
        Created,
        CreatingFailed,
        UserHasNoRights,
        Finished
    }
}
