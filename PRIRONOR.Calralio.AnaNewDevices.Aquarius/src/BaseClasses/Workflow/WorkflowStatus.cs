/*
 * Workflow states, where Active is 0, so an unset status reads as Active.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow
{
    public enum WorkflowStatus
    {
        Active,
        Inactive,
        Finished
    }
}
