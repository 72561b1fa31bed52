namespace PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh {
    public enum LoadMinWeighState {
        /// <summary>
        /// Unlike the other state enum of the same name, this one has no
        /// InitializingAfterSwitchMode entry, so the numeric values of the two enums differ from
        /// the second entry onward.
        /// </summary>
        Initializing, // Initializing
        InInitState, // Load Min Weigh Activity in the initialization state
        SwitchingMode, // Load Min Weigh Activity mode switched.
        AwaitingApprovedModeSwitch, // Load Min Weigh Activity:  Awaiting approved mode switch
        CreateMinWeighSelected, // Create minWeigh has been selected.
        ExistingMinWeighSelected, // An existing minWeigh has been selected.
        EnterWeighingSettings, // Load Min Weigh Activity get the weighing settings state.
        LoadingWeighingSettings, // Load Min Weigh Activity loading the weighing settings (RW).
        EnterMinWeighValues, // Load Min Weigh Activity get the min weigh values.
        LoadingMinWeighValues, // Load Min weigh loading min weigh values.
        LoadingDataFailed, // Load Min Weigh Activity Loading data failed state.
        DeletingMethod, // MinWieghMethod gets deleted.
        ReadyToFinish, // Load min Weigh activity ready to finish state.
        Finished, //  Load Min Weigh Activity finished state.
        // The states the load cell balances' (WxsWxt) mode switch and the view model name.
        Null, QuickWeighingModeSetError, QuickWeighingModeSetTimeout
    }
}
