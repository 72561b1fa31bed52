namespace PRIRONOR.Calralio.Balance.BaseClasses.InternalWeightTest
{
    /// <summary>
    /// Internal Weight Test mode
    /// </summary>
    public enum Mode
    {
        /// <summary>
        /// Standard mode
        /// </summary>
        Standard,
        /// <summary>
        /// Internal adjustment mode ( fallback )
        /// </summary>
        InternalAdjustmentFallback,
        // Other names the code uses for these values.
        BuiltInWeights = Standard
    }

    /// <summary>
    /// States of the internal weight test; the last three belong to the InternalAdjustmentFallback
    /// mode.
    /// </summary>
    public enum InternalWeightTestState
    {
        /// <summary>
        ///     Waiting to be adjusted.
        /// </summary>
        StandardTesting,

        /// <summary>
        ///     Displaying  fallback start screen 
        /// </summary>
        AwaitingFallbackStart,

        /// <summary>
        ///     Executing adjustment
        /// </summary>
        AdjustmentRunning,

        /// <summary>
        ///     Adjustment done;
        /// </summary>
        AdjustmentDone
    }
}
