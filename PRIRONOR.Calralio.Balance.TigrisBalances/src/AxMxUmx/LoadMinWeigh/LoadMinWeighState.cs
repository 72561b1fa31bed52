namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadMinWeigh 
{
    /// <summary>
    /// The state of load min weigh activity.
    /// </summary>
    public enum LoadMinWeighState
    {
        /// <summary>
        ///     Initializing
        /// </summary>
        Initializing,
        /// <summary>
        ///     Initializing after switched mode
        /// </summary>
        InitializingAfterSwitchMode,

        /// <summary>
        /// Load Min Weigh Activity in the initialization state
        /// </summary>
        InInitState,

        /// <summary>
        /// Load Min Weigh Activity mode switched.
        /// </summary>
        SwitchingMode,

        /// <summary>
        ///		Awaiting approved mode switch
        /// </summary>
        AwaitingApprovedModeSwitch,

        /// <summary>
        /// Create minWeigh has been selected.
        /// </summary>
        CreateMinWeighSelected,

        /// <summary>
        /// An existing minWeigh has been selected.
        /// </summary>
        ExistingMinWeighSelected,

        /// <summary>
        /// Load Min Weigh Activity get the weighing settings state.
        /// </summary>
        EnterWeighingSettings,

        /// <summary>
        /// Load Min Weigh Activity loading the weighing settings (RW).
        /// </summary>
        LoadingWeighingSettings,

        /// <summary>
        /// Load Min Weigh Activity get the min weigh values.
        /// </summary>
        EnterMinWeighValues,

        /// <summary>
        /// Load Min weigh loading min weigh values.
        /// </summary>
        LoadingMinWeighValues,

        /// <summary>
        /// Load Min Weigh Activity Loading data failed state.
        /// </summary>
        LoadingDataFailed,

        /// <summary>
        /// MinWieghMethod gets deleted.
        /// </summary>
        DeletingMethod,

        /// <summary>
        /// Load min Weigh activity ready to finish state.
        /// </summary>
        ReadyToFinish,

        /// <summary>
        /// Load Min Weigh Activity finished state.
        /// </summary>
        Finished,
        // The states the activity's mode switch and the view model name.
        Undefined, ModeSwitchSucceeded, ModeSwitchFailed, ChangeActivityModeFailed
    }
}
