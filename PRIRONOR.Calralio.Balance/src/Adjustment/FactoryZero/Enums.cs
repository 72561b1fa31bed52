using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.Adjustment.FactoryZero
{
    /// <summary>
    /// Represents the state of a factory zero adjustment.
    /// </summary>
    public enum FactoryZeroAdjustmentState
    {
        /// <summary>
        /// Adjustment manager has been activated
        /// </summary>
        Activated = 0,

        /// <summary>
        ///Adjustment has been started
        /// </summary>
        Started,

        /// <summary>
        /// Adjustment is proceeding
        /// </summary>
        AdjustmentProceeding,

        /// <summary>
        /// Adjustment is finished
        /// </summary>
        Finished,

        /// <summary>
        /// Waiting for the user to confirm the balance settings
        /// </summary>
        AwaitingSettingsConfirmation,

        /// <summary>
        /// Balance mode is changing
        /// </summary>
        SwitchingMode,

        /// <summary>
        /// Awaiting the balance to approve the mode switch
        /// </summary>
        AwaitingApprovedModeSwitch,

        /// <summary>
        /// Taking a measurement
        /// </summary>
        [Display(Name="TakingMeasurementStepName", ResourceType=typeof(Text))]
        TakingMeasurement,

        /// <summary>
        /// Pushing the internal weight out to the balance pan.
        /// </summary>
        [Display(Name = "PushInternalWeightStepName", ResourceType = typeof(Text))]
        PushInternalWeight,

        /// <summary>
        /// Unloading the internal weight
        /// </summary>
        [Display(Name = "UnloadingInternalWeightStepName", ResourceType = typeof(Text))]
        UnloadingInternalWeight,

        /// <summary>
        /// Loading the internal weight
        /// </summary>
        [Display(Name = "LoadingInternalWeightStepName", ResourceType = typeof(Text))]
        LoadingInternalWeight,

        /// <summary>
        /// Unloading the external weight
        /// </summary>
        [Display(Name = "UnloadExternalWeightStepName", ResourceType = typeof(Text))]
        UnloadExternalWeight,

        /// <summary>
        /// Adjustment and calibration is ready to finish.
        /// </summary>
        ReadyToFinish,
        // Other names the code uses for these values.
        Initialized,
        // The names the OEM balances (part 028) use.
        Done, Zero, ZeroPlusScale, SwitchingToPreplotMode = SwitchingMode, UnlockingService = AwaitingApprovedModeSwitch
    }

    /// <summary>
    /// The state of adjustment manager regarding the last async action (e.g Ready to continue)
    /// </summary>
    public enum AsyncRequest
    {
        /// <summary>
        /// No async action to do (normal operation)
        /// </summary>
        None = 0,

        /// <summary>
        /// Repeat last action
        /// </summary>
        Repeat,
    }

    /// <summary>
    /// Error type for factory zero adjustment.
    /// </summary>
    public enum EErrorType
    {
        /// <summary>
        /// No error
        /// </summary>
        None = 0,

        /// <summary>
        /// A timeout has occurred
        /// </summary>
        TimeOut,

        /// <summary>
        /// Adjustment was cancelled
        /// </summary>
        Cancel,

        /// <summary>
        /// Build in weights are not supported
        /// </summary>
        BuiltinWeightNotSupported,

        /// <summary>
        /// Adjustment not available
        /// </summary>
        AdjustmentNotAvailable,

        /// <summary>
        /// CalibrationAdjustment could not be loaded
        /// </summary>
        CalibrationAdjustmentLoadError,

        /// <summary>
        ///  Balance is busy.
        ///  temperature is outside, instable.
        ///  weight is moving e.g.
        /// </summary>
        Busy,

        /// <summary>
        /// Failed
        /// </summary>
        Failed,
        // The names the OEM balances (part 028) use.
        GeneralError, UnlockService, SwitchToPreplotMode, NotDoneTimedOut, NotDoneRestartRequired, NotDoneCancelled, RangeAxisTooClose, Other
    }

    /// <summary>
    /// Represents the error state of a factory zero adjustment.
    /// </summary>
    public enum ErrorState
    {
        /// <summary>
        /// No error.
        /// </summary>
        NoError = 0,

        /// <summary>
        /// No valid weight.
        /// </summary>
        NoValidWeight,

        /// <summary>
        /// Wrong balance unit.
        /// </summary>
        WrongBalanceUnit,

        /// <summary>
        /// Wrong DSM unit.
        /// </summary>
        WrongDsmUnit,

        /// <summary>
        /// Instrument busy
        /// </summary>
        InstrumentBusy,
        // Other names the code uses for these values.
        None = NoError
    }
}
