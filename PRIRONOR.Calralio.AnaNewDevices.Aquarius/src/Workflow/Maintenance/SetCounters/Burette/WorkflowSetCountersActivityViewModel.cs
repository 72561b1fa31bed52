/*
 * Burette counters view model that supplies the burette-specific messages the base shows for
 * module states.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleCounters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.SetCounters.Burette
{
    public class WorkflowSetCountersActivityViewModel : ModuleCountersBaseActivityViewModel
    {
        /// <summary>
        /// Shown when the connected burette is not found in the DSM.
        /// </summary>
        protected override string NotInDsmInstruction => AquariusText.ConnectedBuretteDoesNotExistInDsm;
        /// <summary>
        /// Shown when the connected burette belongs to a different customer ID.
        /// </summary>
        protected override string HasDifferentCustomerIdInstruction => AquariusText.ConnectedBuretteHasDifferentCustomerId;
        /// <summary>
        /// Shown when no burette is detected.
        /// </summary>
        protected override string NoModuleInstruction => AquariusText.NoBuretteDetected;

        public WorkflowSetCountersActivityViewModel(WorkflowSetCountersActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier) : base(activity, mediaManager, eventNotifier)
        {
        }
    }
}
