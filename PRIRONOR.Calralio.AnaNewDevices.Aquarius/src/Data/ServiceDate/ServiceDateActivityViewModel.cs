/*
 * View model for the service-date activity that supplies the instruction text and the checklist
 * manual identifier. It adds a hint to click Finish when the activity is in its ready state.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceDate
{
    public class ServiceDateActivityViewModel : ServiceDateBaseActivityViewModel
    {
        protected override string ServiceDateInstruction =>
            AquariusText.SetTodayAndNextServiceDueDate;

        /// <summary>
        /// A fixed identifier string, not a localized text like the instruction.
        /// </summary>
        protected override string ChecklistServiceManualNumber => "ServiceManual";

        public override Instruction Instruction
        {
            get
            {
                // Only the ModifyData state gets the save hint; every other state uses the base
                // instruction.
                if (_activity.State == ServiceDateActivityState.ReadyState)
                {
                    // Pairs the usual date instruction with the hint that clicking Finish saves
                    // the new dates.
                    return new Instruction(ServiceDateInstruction, AquariusText.ClickFinishToSaveNewDates);
                }

                return base.Instruction;
            }
        }

        /// <summary>
        /// Takes the concrete service-date activity and passes all three arguments unchanged to the
        /// base.
        /// </summary>
        public ServiceDateActivityViewModel(ServiceDateActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier) : base(activity, mediaManager, eventNotifier)
        {
        }
    }
}
