using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.ServiceModel;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.Adjustment.Standard
{
    /// <summary>
    ///     The state StandardAdjustmentState published by the
    ///     <see cref="StandardAdjustmentExecutor" />.
    /// </summary>
    public enum StandardAdjustmentState
    {
        /// <summary>
        ///     Activated
        /// </summary>
        Activated,

        /// <summary>
        ///     The adjustment is proceeding.
        ///     The state should not be visible in UI because it is just a transient state.
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "StartingAdjustmentInstruction")]
        AdjustmentProceeding,

        /// <summary>
        ///     The adjustment is completed.
        /// </summary>
        Finished,

        /// <summary>
        ///     Waiting so the user can confirm the reference weight is in accordance with the device settings.
        /// </summary>
        AwaitingSettingsConfirmation,

        /// <summary>
        ///     Settings of the reference weight are confirmed so the executor can proceed with the adjustment.
        /// </summary>
        SettingsConfirmed,

        /// <summary>
        ///     Switching the mode
        /// </summary>
        SwitchingMode,

        /// <summary>
        ///     Waiting for a mode switch approval
        /// </summary>
        AwaitingApprovedModeSwitch,

        /// <summary>
        ///     Adjustment Running, Taking Measurements
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "TakingMeasurementStepName")]
        TakingMeasurement,

        /// <summary>
        ///     Adjustment Running, Please Push Internal Weight
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "PushInternalWeightStepName")]
        PushInternalWeight,

        /// <summary>
        ///     Adjustment Running, Unloading Internal Weight
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "UnloadingInternalWeightStepName")]
        UnloadingInternalWeight,


        /// <summary>
        ///     Adjustment Running, Loading internal Weight
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "LoadingInternalWeightStepName")]
        LoadingInternalWeight,

        /// <summary>
        ///     Adjustment Running, Taking Measurements with the external weight
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "TakingMeasurementStepName")]
        TakingMeasurementExt,

        /// <summary>
        ///     Adjustment Running, Loading External Weight
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "LoadExternalWeightStepName")]
        LoadExternalWeight,

        /// <summary>
        ///     Adjustment Running, Unloading External Weight
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "UnloadExternalWeightStepName")]
        UnloadExternalWeight,

        /// <summary>
        ///     Adjustment Running, Taking Measurements after unloading the external weight
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = "TakingMeasurementStepName")]
        TakingMeasurementExtUnload,

        /// <summary>
        ///     The operator finished the adjustment.
        /// </summary>
        ReadyToFinish,
        // Other names the code uses for these values.
        SwitchedMode,
        InProgress,
        CommunicationIssues,
        NotActivated,
        // The names the Tigris balances (part 032) use.
        Adjusting, ApplyWeight, Done, Error, ExecutionProceeding, NotStarted, Off, Completed = ReadyToFinish, Cancelled = Finished,
        SwitchingToServiceMode = SwitchingMode, SwitchedToServiceMode = SwitchedMode,
        // The names the laboratory balances (part 007) use.
        WaitingForManualStatusUpdate = ReadyToFinish, Unknown = Off + 1, Accepted, Started, AutoBegin, AutoEnd, Success, Fail,
        // The names the OEM balances (part 028) use.
        Adjusted, AdjustmentPaused, HandlingOfCalibration, HandlingOfUnderLoad, WaitingForStart,
        // The names the moisture analyzers (part 027) use.
        [Display(ResourceType = typeof(Text), Name = "TakingMeasurementStepName")] Measuring = TakingMeasurement, ReferenceLoaded = WaitingForStart + 1,
        // The names the MarcoPolo balances (part 026) use.
        ZeroAdjustment = ReferenceLoaded + 1, RemoveWeight, Waiting
    }
}
