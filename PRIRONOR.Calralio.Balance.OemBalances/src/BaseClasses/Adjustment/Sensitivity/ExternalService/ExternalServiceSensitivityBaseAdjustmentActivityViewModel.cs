namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService
{
    using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
    using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.ExternalSensitivity;
    using PRIRONOR.Calralio.Balance.Properties;
    using PRIRONOR.Calralio.Style.Controls;

    /// <summary>
    /// The base Oem View-Model implementation of a service sensitivity adjustment
    /// </summary>
    public abstract class ExternalServiceSensitivityBaseAdjustmentActivityViewModel : ExternalSensitivityAdjustmentActivityViewModelBase
    {
        /// <summary>
        /// Overriden in order to modify instruction for SwitchingToServiceMode
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                // A non-empty instruction from the base class always takes precedence; this
                // override only fills the gap during the service mode switch.
                Instruction baseInstruction = base.Instruction;
                if (baseInstruction.Text != string.Empty)
                {
                    return baseInstruction;
                }

                // The instruction is derived from the activity state each time it is read and is
                // not cached.
                var serviceSensitivityAdjustmentState = this.Activity.State;
                if (serviceSensitivityAdjustmentState == SensitivityAdjustmentState.SwitchingToServiceMode)
                {
                    return new Instruction(Text.SwitchingToServiceModeInstruction);
                }

                return new Instruction(string.Empty);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalServiceSensitivityBaseAdjustmentActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">
        /// The activity from which this view model gets its state.
        /// </param>
        /// <param name="eventNotifier">
        /// Collector of UI events
        /// </param>
        /// <param name="mediaManager">
        /// Media manager for playing media.
        /// </param>
        public ExternalServiceSensitivityBaseAdjustmentActivityViewModel(ExternalServiceSensitivityBaseAdjustmentActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
            : base(activity, eventNotifier, mediaManager)
        {
        }
    }
}
