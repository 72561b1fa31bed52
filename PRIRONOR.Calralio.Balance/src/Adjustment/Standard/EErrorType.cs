using PRIRONOR.Calralio.Balance.BaseClasses.Inspection;
using System.Resources;
using System.Windows;

namespace PRIRONOR.Calralio.Balance.Adjustment.Standard
{
    /// <summary>
    ///     Possible errors the StandardAdjustmentExecutor can have.
    /// </summary>
    public enum EErrorType
    {
        /// <summary>
        ///     No error
        /// </summary>
        None,

        /// <summary>
        ///     The timeout has occured
        /// </summary>
        TimeOut,

        /// <summary>
        /// The adjustment was cancelled.
        /// </summary>
        Cancel,

        /// <summary>
        /// The built-in weight cannot be used for this adjustment.
        /// </summary>
        BuiltinWeightNotSupported,

        /// <summary>
        ///     The adjustment is not available
        /// </summary>
        AdjustmentNotAvailable,

        /// <summary>
        /// Loading calibration or adjustment data failed.
        /// </summary>
        CalibrationAdjustmentLoadError,
        /// <summary>
        ///     The instrument is busy
        /// </summary>
        Busy,

        /// <summary>
        ///     The adjustment has been aborted during execution
        /// </summary>
        Aborted,

        /// <summary>
        ///     Generic errors
        /// </summary>
        Failed,
        // The names the Tigris balances (part 032) use.
        FactoryRangeFailed, FactoryZeroPointFailed, InsufficientWeighingRange, Unknown, NoError = None,
        // The names the laboratory balances (part 007) use.
        InternalAdjustmentAborted = Unknown + 1, TooFewPoints, ConvergenceFailed, IntervalIsTooBig, AbortedByUser, CalibrationCompleted, ConfigurationChanged,
        // The names the OEM balances (part 028) use.
        AggregatorHasBeenRemoved, CommandNotPossible, DeviceBusy, FromSics, Other, W, WBal, WBalTooHeavy,
        // The names the moisture analyzers (part 027) use.
        NoDosing = WBalTooHeavy + 1, WeightNotStable, EndpointNotReached, SomeOther,
        // The names the MarcoPolo balances (part 026) use.
        ErrorInAdjustment = SomeOther + 1, WeightNotFitting, TimedOut = TimeOut, UnknownError = Unknown
    }
}
