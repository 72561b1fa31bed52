namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test
{
    /// <summary>
    /// the state of a steps within the linearity test
    /// </summary>
    public enum EnumStepState
    {
        /// <summary>
        /// the current step has not started yet
        /// </summary>
        None,

        /// <summary>
        /// the current step is in progress
        /// </summary>
        InProgress,

        /// <summary>
        /// the current step is done.
        /// </summary>
        Done
    }
}
