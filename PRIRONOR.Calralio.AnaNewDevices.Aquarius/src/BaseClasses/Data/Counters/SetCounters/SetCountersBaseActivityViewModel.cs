using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.SetCounters
{
    /// <summary>
    /// Base activity view model for activites which inherit SetCountersBaseActivity.
    /// </summary>
    public abstract class SetCountersBaseActivityViewModel : ModifyMultipleDataActivityViewModel
    {
        /// <summary>
        /// Gets the instruction text.
        /// </summary>
        protected override string InstructionText => AquariusText.SetResetCounterInstruction;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetCountersBaseActivityViewModel" /> class.
        /// </summary>
        /// <param name="activity">Reference to the activity.</param>
        /// <param name="eventNotifier">The event notifier.</param>
        protected SetCountersBaseActivityViewModel(SetCountersBaseActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
        }
    }
}
