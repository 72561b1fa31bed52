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
        DataControl
    }
}
