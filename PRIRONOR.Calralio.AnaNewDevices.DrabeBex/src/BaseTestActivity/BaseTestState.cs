namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseTestActivity
{
    /// <summary>
    /// Provides all states for the BaseTestStateMachine
    /// </summary>
    public enum BaseTestState
    {
        /// <summary>
        /// The BaseTestStateMachine is ready to work
        /// </summary>
        ReadyState,

        /// <summary>
        /// The Led and Buzzer test is started
        /// </summary>
        LedBuzzerTestStartedState,

        /// <summary>
        /// The Led and Buzzer test is running
        /// </summary>
        LedBuzzerTestRunningState,

        /// <summary>
        /// The Led and Buzzer test is running and is waiting for Led/Buzzer yes/no selection
        /// </summary>
        LedBuzzerTestSelectResultState,

        /// <summary>
        /// The Power supply test is running
        /// </summary>
        PowerSupplyTestState,

        /// <summary>
        /// The Usb test is started
        /// </summary>
        UsbTestState,

        /// <summary>
        /// The Usb test is failed
        /// </summary>
        UsbTestFailedState,

        /// <summary>
        /// The Usb test is running
        /// </summary>
        UsbTestStartedState,

        /// <summary>
        /// Restoring instrument specific mechanics parts
        /// </summary>
        RestMechanicsState,

        /// <summary>
        /// The Barcode test is running
        /// </summary>
        BarcodeTestState,

        /// <summary>
        /// The Barcode test is failed
        /// </summary>
        BarcodeTestFailedState,

        /// <summary>
        /// The Barcode test is running
        /// </summary>
        BarcodeTestStartedState
    }
}
