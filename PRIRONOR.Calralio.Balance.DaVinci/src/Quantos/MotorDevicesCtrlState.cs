namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    public enum MotorDevicesCtrlState
    {
        /// <summary>
        /// The ready state.
        /// </summary>
        Ready,

        /// <summary>
        /// The running state.
        /// </summary>
        Running,

        /// <summary>
        /// The error state.
        /// </summary>
        Error,

        /// <summary>
        /// The BitHBL00 is set
        /// </summary>
        TestRunning,
        
        /// <summary>
        /// The BitHBL01 is set
        /// </summary>
        TestPassed,

        /// <summary>
        /// The BitHBL02 is set
        /// </summary>
        TestFailed,

        /// <summary>
        /// WrongParameter
        /// </summary>
        WrongParameter,

        /// <summary>
        /// This message means: Current head type not allowed. ('State_4144')
        /// </summary>
        VialNotAllowed,

        /// <summary>
        /// This message means: Current head type requested. ('State_4145')
        /// </summary>
        VialRequested,

        /// <summary>
        /// indicates the lowest position.
        /// </summary>
        LowestPositionReached,

        /// <summary>
        /// indicates the highest position.
        /// </summary>
        HighestPositionReached,
        // Other names the code uses for these values.
        Idle
    }
}
