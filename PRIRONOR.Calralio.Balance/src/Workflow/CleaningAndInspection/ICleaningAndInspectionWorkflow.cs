using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection
{
    /// <summary>
    /// The cleaning and inspection part of a balance maintenance: its chapters of checklists.
    /// </summary>
    public interface ICleaningAndInspectionWorkflow : IWorkflow
    {
    }
}
