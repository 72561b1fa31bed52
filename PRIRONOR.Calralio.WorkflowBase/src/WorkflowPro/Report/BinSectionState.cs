/*
 * Gives the lifecycle states of a bin section with explicit values. An uninitialized value is
 * zero, which reads as unknown.
 */
namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report
{
    public enum BinSectionState
    {
        unknown = 0,
        Started = 1,
        Paused = 2,
        ReStarted = 3,
        Closed = 4
    }
}
