/*
 * View model for resetting counters: it supplies the instruction text and decides when proceeding
 * is allowed, based on the activity's state and the counters' selection.
 */
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters.ResetCounters
{
    public abstract class ResetCountersBaseActivityViewModel : ModifyMultipleDataActivityViewModel
    {
        private readonly ResetCountersBaseActivity _activity;

        protected override string InstructionText
        {
            get { return Properties.AquariusText.ClearCounterInstruction; }
        }

        protected override bool CanProceed()
        {
            // In Ready or Error, proceeding needs at least one selected counter in any list.
            // ReadyToFinish always allows it, and every other state blocks it.
            if (_activity.State == ModifyMultipleDataState.Ready || _activity.State == ModifyMultipleDataState.Error)
            {
                return (PropertiesToModify.Any(propertyList => propertyList.List.Any(counter => counter.Selected)));
            }

            return _activity.State == ModifyMultipleDataState.ReadyToFinish;
        }

        public ResetCountersBaseActivityViewModel(ResetCountersBaseActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        {
            _activity = activity;
        }
    }
}
