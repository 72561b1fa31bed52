using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.Diagnostics.Hoover
{

    #region Helper Enums

    /// <summary>
    /// Special errors of this extension, often interpretable by the workflow as a chapter condition.
    /// </summary>
    public enum EErrorType
    {
        /// <summary>
        /// None is 0, so a default EErrorType means no error.
        /// </summary>
        None = 0,
        Failed,
        ConnectionError,
        // The names the laboratory balances (part 007) use.
        EG_ERR_HOOVER_NONE = None, EG_ERR_HOOVER_NOCONNECTION = ConnectionError, EG_ERR_HOOVER_XP0000,
        // The names the MarcoPolo balances (part 026) use.
        TemperatureSensorError = EG_ERR_HOOVER_XP0000 + 1, NoError = None
    }

    //Try to reuse the same states across extension (also used for localization).
    //If additional states need to be introduced for the extension, add them at the end of the enum.
    /// <summary>
    /// Hoover activity states, retained in workflow.
    /// </summary>
    public enum HooverActivityState
    {
        AwaitingStart,
        Initialize,
        GetEaromCommands,
        SendEaromCommands,
        SwitchingParameters,
        Started,
        Starting,
        Stopping,
        Finished,
        SwitchingMode,
        AwaitingApprovedModeSwitch,
        ReadyToFinish,
        AwaitStartDelayTime,
        PrepareAwaitStartDelayTime,
        // Other names the code uses for these values.
        WaitingForInstrument,
        WaitingForInstrumentAndForceBalance,
        Off,
        // The names the laboratory balances (part 007) use.
        MovingInternalWeightToUpperRange, ExecutingEarom, InstructionWaitingStartDelay, WaitingStartDelay, StartingHooverProcess, Hooving, Complete, Idle,
        Initializing, Ended, Aborting, Home, SelectSettings, Results, SwitchingToServiceMode, AwaitingModeSwitch, Measure, StartDelayMinutesToExternalWeight,
        Warmup, InitHoover, GoToExternalWeight, PreparingHoover, Finishing, ShiftingHooverMotorVoltage,
        // The names the MarcoPolo balances (part 026) use.
        Ready = ShiftingHooverMotorVoltage + 1, Preparing, CheckingPreconditions, ConfirmTest, ReadEaromStart, ReadEaromRecurring, HooverPhase, Hoovering,
        Logging, AwaitingWeightLoad, MovingPositiveToTarget, MovingNegativeFromTarget, CalculateHooverResult, Stopped, RdHooverTest, SwitchToServiceMode,
        WaitForServiceMode, SwitchingToServiceModeNoWeight, SwitchToUserMode, SwitchBackToUserMode, WaitForUserMode
    }

    public enum HooverTasks
    {
        Initialize,
        StartDelay,
        ZeroLoad,
        FullLoad,
        InternalRepeatabilityZeroLoad,
        InternalRepeatabilityFullLoad,
        // The names the laboratory balances (part 007) use.
        Start, MoveWeightsUp, MoveWeightsDown, MoveWeightsUpWaiting, MoveInternalWeightUp, MoveInternalWeightDown,
        // The names the MarcoPolo balances (part 026) use.
        PhaseZero = MoveInternalWeightDown + 1, PhaseLoad, PhaseLinearity, PhaseRepeatability, Unload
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
        ConnectionError,
        // The names the laboratory balances (part 007) use.
        InvalidBalanceUnitSetting = WrongBalanceUnit, UnsupportedDsmUnit = WrongDsmUnit, NotConnected = ConnectionError, ReadyForRepetitionTimerExceeded = ConnectionError + 1,
        // The names the MarcoPolo balances (part 026) use.
        FailedSwitchingMode = ReadyForRepetitionTimerExceeded + 1, AlreadyRunningCouldNotAcquireLock, NoValidMeasurementPresent = NoValidWeight,
        NoWeightError = NoValidWeight, InvalidBalanceUnit = WrongBalanceUnit, UnsupportedDSMUnit = WrongDsmUnit, InstrumentBusyError = InstrumentBusy,
        ConnectionLost = ConnectionError
    }

    #endregion

    public interface IHooverCore : ISharedExtension
    {
        ExecutorResult Result { get; }

        /// <summary>
        /// PropertyChanged is a delegate property, not an event. Assigning it replaces any handler
        /// set before.
        /// </summary>
        Action<object, PropertyChangedEventArgs> PropertyChanged { get; set; }

        int ProgressPercent { get; }

        /// <summary>
        /// TimeLeft and ProgressPercent report how far an ExecuteAsync run has got.
        /// </summary>
        TimeSpan TimeLeft { get; }

        HooverActivityState State { get; set; }

        EErrorType ErrorType();

        /// <summary>
        /// Executes a run asynchronously
        /// </summary>
        /// <param name="settings">The settings of this test run.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>A task that completes when the run has finished.</returns>
        Task ExecuteAsync(IHooverSettings settings, CancellationToken cancellationToken);

        string ResultString { get; set; }

        /// <summary>
        /// Turning on RAndDHooverMode makes the R and D attributes in IHooverSettings take effect.
        /// </summary>
        bool RAndDHooverMode { get; set; }

        ObservableCollection<HooverLog> HooverLogs { get; }

        /// <summary>
        /// This reads the hoover parameters from the connected balance, so it needs a working
        /// connection.
        /// </summary>
        Task<IReadOnlyList<string>> GetHooverParamsFromBalanceAsync(CancellationToken cancellationToken);
    }
}
