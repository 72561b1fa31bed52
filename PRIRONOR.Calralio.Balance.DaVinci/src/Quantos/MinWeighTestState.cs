namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// Device statemachine states for Minimum Weigh Calibration
    /// </summary>
    public enum MinWeighTestState
    {
        /// <summary>
        /// The idle state.
        /// </summary>
        IdleState,

        /// <summary>
        /// The in preparation state.
        /// </summary>
        InPreparationState,

        /// <summary>
        /// The error state.
        /// </summary>
        ErrorState,

        /// <summary>
        /// The ready to finish state.
        /// </summary>
        ReadyToFinish,

        /// <summary>
        /// The set zero error state - WARNING State.
        /// </summary>
        ReadyToFinishWithError,

        /// <summary>
        /// The set zero error state.
        /// </summary>
        SetZeroErrorState,

        /// <summary>
        /// The in zeroing state.
        /// </summary>
        InZeroingState,

        /// <summary>
        /// The finished state.
        /// </summary>
        Finished,

        /// <summary>
        /// W7800
        /// </summary>
        MotorMoving,

        /// <summary>
        /// The rfiddata reading.
        /// </summary>
        RfIdDataReading,

        /// <summary>
        /// The switching to LarsMode
        /// </summary>
        SwitchingMode,

        /// <summary>
        /// The head data are currently read and eventually the hook is moved
        /// </summary>
        TestHeadDataAndMoveState,

        /// <summary>
        /// The in wrong head type state.
        /// </summary>
        InWrongHeadTypeState,

        /// <summary>
        /// The no vial found state.
        /// </summary>
        NoVialFoundState,

        /// <summary>
        /// The wrong unit state.
        /// </summary>
        WrongUnitState,

        /// <summary>
        /// In case activity isn't in state InWrongUnitState and activity is restarted
        /// the data must be entered again.
        /// </summary>
        EnterMinWeighData,

        /// <summary>
        /// The device is running
        /// </summary>
        TestRunning,

        /// <summary>
        /// The parameters are transferred and the job is started.        
        /// </summary>
        Started,

        /// <summary>
        /// The bridge has an fatal error.
        /// </summary>
        FatalErrorState,

        /// <summary>
        /// Inserted the min-weigh MW state.
        /// </summary>
        AdjustMwCarrierState,

        /// <summary>
        /// The no stable weight found state.
        /// </summary>
        NoStableWeightFoundState,

        /// <summary>
        /// The put support on pan state.
        /// </summary>
        PutSupportOnPanState,

        /// <summary>
        /// Count Down state after put support on pan.
        /// </summary>
        CountDownStabTimeState,

        /// <summary>
        /// The no min weight support found!
        /// </summary>
        NoMinWeghSupportFoundState,
        // Other names the code uses for these values.
        BalanceModeChanging = SwitchingMode
    }
}
