using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test
{
    /// <summary>
    /// Possible states of sensitivity test checklist
    /// </summary>
    public enum SensitivityState
    {
        /// <summary>
        /// The trailing remarks on these states say which of them apply only to the internal or
        /// only to the external sensitivity test.
        /// </summary>
        AwaitingStart, //only external

        Zeroing,

        AwaitingSettingsConfirmation,

        SettingsConfirmed,
        SwitchingMode,
        AwaitingApprovedModeSwitch,

        AwaitingPanEmptyConfirmation, //optional

        AwaitingPanEmpty, //optional

        AwaitingWeightTakeoverRequest, //only internal

        AwaitingWeightTakeoverRequestTimed, //only internal

        AwaitingLoad, //only external

        AwaitingLoadStability, //only external

        AwaitingUnload, //only external

        AwaitingWithoutWeightTakeoverRequest, //only external

        /// <summary>
        /// This is the first screen of its step, and it shows a different message for a full-load
        /// or a low-load test.
        /// </summary>
        AwaitingWithoutWeightTakeoverRequestTimed, //first screen: not same message if full/low load. (external)

        AwaitingWithoutWeightStability,

        AwaitingEmptyTakeoverRequest,

        AwaitingEmptyStability,

        AwaitingWeightTakeoverRequestNoValidWeight,
        ReadyToFinish,
        Finished,
        // Other names the code uses for these values.
        Uninitialized,
        Startup,
        // The names the Tigris balances (part 032) use.
        CheckingBalanceIn, SwitchingBalanceModeError,
        // The names the OEM balances (part 028) use.
        Pending = AwaitingSettingsConfirmation, Completed = ReadyToFinish, Proceeded = AwaitingWeightTakeoverRequest, UndoCompleted = SwitchingBalanceModeError + 1, Failed, BalanceNotStandstill, FailedRepeatability, BalanceWeightValueNotZero,
        // The names the DropLet balances (part 017) use.
        None = AwaitingStart, CheckTolerance = AwaitingSettingsConfirmation, Taring = Zeroing, Weighing = BalanceWeightValueNotZero + 1, Error
    }

    /// <summary>
    /// Requests that are started asynchronously.
    /// </summary>
    public enum AsyncRequest
    {
        None,
        ConfirmSettings,
        ConfirmPanEmpty,
        TakeWeight,
        Undo,
        Finish,
        Reset,
        Repeat
    }

    /// <summary>
    /// This is separate from the EAutoStart used by the ABA settings.
    /// </summary>
    public enum AutoStart
    {
        [Display(ResourceType = typeof(Properties.Text), Name = "Inactive")]
        Inactive,
        [Display(ResourceType = typeof(Properties.Text), Name = "Active")]
        Active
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
        // Other names the code uses for these values.
        None = NoError,
        // Other names the code uses for these values.
        Ok = NoError,
        // The names the OEM balances (part 028) use.
        IgnoreAllErrorState = InstrumentBusy + 1,
        // The names the DropLet balances (part 017) use.
        WrongUnit = WrongDsmUnit
    }

}
