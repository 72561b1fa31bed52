using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.Adjustment.HeightStop
{
    /// <summary>
    /// Correction
    /// </summary>
    public enum Correction
    {
        /// <summary>
        /// No correction
        /// </summary>
        [Display(Name = "HeightStopCorrectionNoCorrection", ResourceType = typeof(Text))]
        NoCorrection,

        /// <summary>
        /// Move up
        /// </summary>
        [Display(Name = "HeightStopCorrectionUp", ResourceType = typeof(Text))]
        Up,

        /// <summary>
        /// Move down
        /// </summary>
        [Display(Name = "HeightStopCorrectionDown", ResourceType = typeof(Text))]
        Down
    }

    /// <summary>
    /// Represents the state of a height stop test
    /// </summary>
    public enum HeightStopState
    {
        /// <summary>
        /// Ready to test
        /// </summary>
        ReadyToTest,

        /// <summary>
        /// Start testing
        /// </summary>
        StartingTest,

        /// <summary>
        /// Switching mode
        /// </summary>
        SwitchingMode,

        /// <summary>
        /// Awaiting mode switch
        /// </summary>
        AwaitingModeSwitch,

        /// <summary>
        /// Testing
        /// </summary>
        Testing,

        /// <summary>
        /// Ready to finish evaluation
        /// </summary>
        ReadyToFinish,

        /// <summary>
        /// Evaluation finished
        /// </summary>
        Finished
    }

    /// <summary>
    /// Represents the error state of a height stop test.
    /// </summary>
    public enum ErrorState
    {
        /// <summary>
        /// No error.
        /// </summary>
        NoError = 0,

        /// <summary>
        /// Instrument busy
        /// </summary>
        InstrumentBusy,
    }
}
