namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.SetCounters.DPump
{
    #region

    using Aquarius.BaseClasses.Data.ModuleCounters;
    using Properties;

    #endregion

    /// <summary>
    /// The workflow set counters view model
    /// </summary>
    public class WorkflowSetCountersActivityViewModel : ModuleCountersBaseActivityViewModel
    {
        #region protected properties

        /// <inheritdoc/>
        protected override string NotInDsmInstruction => AquariusText.ConnectedDPumpDoesNotExistInDsm;

        /// <inheritdoc/>
        protected override string HasDifferentCustomerIdInstruction => AquariusText.ConnectedDPumpHasDifferentCustomerId;

        /// <inheritdoc/>
        protected override string NoModuleInstruction => AquariusText.NoDPumpDetected;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowSetCountersActivityViewModel" /> class.
        /// </summary>
        /// <param name="activity">The workflow set counter activity.</param>
        /// <param name="mediaManager">The <see cref="IMediaManager"/> instance.</param>
        /// <param name="eventNotifier">The event notifier.</param>
        public WorkflowSetCountersActivityViewModel(WorkflowSetCountersActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
            : base(activity, mediaManager, eventNotifier)
        {
        }

        #endregion
    }
}
