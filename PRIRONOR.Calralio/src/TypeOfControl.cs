namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Helper value used to clearify type of control
    /// </summary>
    public enum TypeOfControl
    {
        /// <summary>
        /// Zero means no control type has been set.
        /// </summary>
        None = 0,
        /// <summary>
        /// Controls the workflow flow.
        /// </summary>
        WorkflowControl,
        /// <summary>
        /// Controls data state.
        /// </summary>
        DataControl,

        // The item ids the parts write into and look up in their reports, each an id of its own.
        InfoTableRow, NextStepsEvaluation, BackOffice, Picture, Header, Workflow, WorkflowSection,
        Sorting, ActivityResult, DataSection, TestStart, AsLeft
    }
}
