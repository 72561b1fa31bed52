using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Threading;
using System.Threading.Tasks;

using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment
{

    #region Helper Enums

    /// <summary>
    /// Special errors of this extension, often interpretable by the workflow as a chapter condition.
    /// </summary>
    public enum EErrorType
    {
        /// <summary>
        /// None is 0 so that a default EErrorType means no error. Keep it first when adding
        /// members.
        /// </summary>
        None = 0,
        TimeOut,
        Cancel,
        BuiltinWeightNotSupported,
        AdjustmentNotAvailable,
        CalibrationAdjustmentLoadError,
        /// <summary>
        /// Busy, Aborted and Failed are separate members, so a workflow condition can tell each
        /// apart from Cancel and TimeOut.
        /// </summary>
        Busy,
        Aborted,
        Failed,
        // The names the Tigris balances (part 032) use.
        EndKeyPressed = Failed + 1, Mt_Simu_Num_Persons_Fail, SpecificationFailed,
        // The names the OEM balances (part 028) use.
        C0NotCalibratedToSpec, E0OutOfSensitivity, E1Linearity, E2MaxCapChanged, E3Motor, E4HardWare, E5CalibratorMovementFailed, ErrorId_1, ErrorId_2, ErrorId_3, ErrorId_4, ErrorId_5, ErrorId_6, ErrorId_8, NotInURange,
        // The names the moisture analyzers (part 027) use.
        REPISafetySwitch = NotInURange + 1,
        // The names the MarcoPolo balances (part 026) use.
        InstrumentBusy = Busy
    }

    /// <summary>
    /// Possible states of an adjustment.
    /// </summary>
    public enum SensitivityAdjustmentState
    {
        /// <summary>
        /// Code may compare or store these states by their numeric value, so add new states at the
        /// end to keep existing values unchanged.
        /// </summary>
        Activated,
        Started,
        Finished,
        AwaitingSettingsConfirmation,
        SettingsConfirmed,
        SwitchingMode,
        AwaitingApprovedModeSwitch,

        // Internal Sensitivity Sequence Screens
        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Properties.Text.TakingMeasurementStepName))]
        TakingMeasurement,

        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Properties.Text.PushInternalWeightStepName))]
        PushInternalWeight,

        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Properties.Text.UnloadingInternalWeightStepName))]
        UnloadingInternalWeight,

        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Properties.Text.LoadingInternalWeightStepName))]
        LoadingInternalWeight,
        
        // External Sensitivity Sequence Screens
        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Properties.Text.TakingMeasurementStepName))]
        TakingMeasurementExt,

        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Properties.Text.LoadExternalWeightStepName))]
        LoadExternalWeight,

        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Properties.Text.UnloadExternalWeightStepName))]
        UnloadExternalWeight,

        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Properties.Text.TakingMeasurementStepName))]
        TakingMeasurementExtUnload,
 
        //First Screen of Adjustment
        [Display(ResourceType = typeof(Properties.Text), Name = nameof(Properties.Text.StartingAdjustmentInstruction))]
        AdjustmentProceeding,

        ReadyToFinish,
        /// <summary>
        /// LftDevice has no Display attribute, so no localized label is attached to it.
        /// </summary>
        LftDevice,
        // Other names the code uses for these values.
        Initial,
        NotStarted,
        AdjustmentCorrectionCalculated,
        AdjustmentCorrectionConfirmed,
        ActivatePrinting,
        CalibrationSucceed,
        ActivateAdjustment,
        PushExternalWeight,
        // The names the Tigris balances (part 032) use.
        Completed = ReadyToFinish, Cancelled = Finished, Canceled = Finished, Idle = NotStarted, AdjustmentExecutionProceeding = PushExternalWeight + 1, Calculate, DataCollectionProceeding, Error, ExecutorBusy, Preload, PreparingServiceMode, RemoveWeight, Stopped, SwitchedToServiceMode, SwitchingToService, SwitchingToServiceDone, SwitchingToServiceFailed, SwitchingToServiceMode, UserConfirmingAlignmentComplete, UserConfirmingCalibrationStart, UserConfirmingPerformingCalibration, UserPerformingCalibration, UserPerformingLaserAlignment, UserWeightedOk, UserZeroWeight, WaitingForUser, WaitingOperatorTest,
        // The names the laboratory balances (part 007) use.
        InitSensitivityCalibration = ReadyToFinish,
        // The names the OEM balances (part 028) use.
        AbortedByBalance = WaitingOperatorTest + 1, Adjusted = ReadyToFinish, AdjustmentFailed = AbortedByBalance + 2, AdjustmentPassed, AdjustmentPaused = ReadyToFinish, Annullert = AdjustmentPassed + 2, AwaitingExternalService, DiscriminatingTest, Executed, Fail, Failed, Gode, MinusPulling, MinusToBeRemoved, MissingDependency, NotRelevantDiffWeightSetting, PlusPulling, PlusToBeRemoved, Predefined = AwaitingSettingsConfirmation, RestoringPreviousBalanceMode = PlusToBeRemoved + 2, Running, SuccessfullyCompleted, SwitchingToServiceModeCompleted, SwitchingToServiceModeFailed, SwitchingToUserMode, TestWeightNotPresent, TestWeightPresent, Unit_Count_Old_NA, Waiting, WaitingForStart = AwaitingSettingsConfirmation, WaitingForUserMode = Waiting + 2,
        // The names the moisture analyzers (part 027) use.
        NoResult = UserZeroWeight, SensitivityAdjusted = UserWeightedOk, Ready = WaitingForUserMode + 1, Initialization, Adjusting,
        // The names the MarcoPolo balances (part 026) use.
        AdjustmentWeightNotDetected = Adjusting + 1, ApplyingWeight, CalibratingExternalWeight, CalibratingInternalWeight, CountrySpecificationWarn,
        InstrumentBlockedWaitingForLOPMode, InstrumentBusy, MeasuredAdjustmentWeight, NoMatchingExtConfiguration, Ok, Updating,
        // The names the DropLet balances (part 017) use.
        InExecution = SettingsConfirmed, InputReference = AwaitingSettingsConfirmation, ConfirmSettings = AwaitingSettingsConfirmation, ServiceModeSet = SwitchingMode, IsApproved = LftDevice, NotPossible = ReadyToFinish
    }

    /// <summary>
    /// Requests that are started asynchronously.
    /// </summary>
    public enum AsyncRequest
    {
        None,
        Repeat,
        // The names the Tigris balances (part 032) use.
        NoRequest = None, InitialRun = None, EndExecution = Repeat, Finish = Repeat, SaveInformation = Repeat
    }

    /// <summary>
    /// Comparison status of weighing system and BestLoad DSM
    /// </summary>
    public enum ErrorState
    {
        NoError,
        NoValidWeight,
        WrongBalanceUnit,
        WrongDsmUnit,
        InstrumentBusy,
        // The names the Tigris balances (part 032) use.
        None = NoError, ModeSwitchFailed = InstrumentBusy + 1, ConnectorError, Undefined, UnknownError, BalanceControlFailed,
        // The names the laboratory balances (part 007) use.
        No = NoError,
        // The names the OEM balances (part 028) use.
        OK = NoError, CanNotRepairError = BalanceControlFailed + 1, FailedToSetUserMode, MetrologicalStatusWarning, ServiceSoftwareCheckFailed, SwitchingTestMode,
        // The names the DropLet balances (part 017) use.
        Failed = InstrumentBusy
    }

    #endregion

    /// <summary>
    /// This is the shared contract that lets other extensions drive a sensitivity adjustment
    /// without referring to its implementation.
    /// </summary>
    public interface ISensitivityAdjustmentBase: INotifyPropertyChanged, ISharedExtension
    {
        ExecutorResult Result { get; }

        SensitivityAdjustmentState State { get; set; }

        /// <summary>
        /// ErrorType is a method, so it gives the error kind at the moment of the call and is
        /// meaningful once Execute has finished.
        /// </summary>
        EErrorType ErrorType();

        Task Execute(CancellationToken cancellationToken);

        /// <summary>
        /// EnsureModeAsync brings the balance into the mode the adjustment needs, which is what the
        /// SwitchingMode and AwaitingApprovedModeSwitch states track.
        /// </summary>
        Task EnsureModeAsync(CancellationToken cancellationToken);

        string ResultString { get; set; }

        /// <summary>
        /// Check HasResult before reading Result or ResultString.
        /// </summary>
        bool HasResult { get; }
        bool ShowMeasurements { get; }

        Weight ReferenceWeight { get; set; }
    }
}
