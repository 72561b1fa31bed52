/*
 * Service-date view model for Cellula. It supplies the Aquarius prompt to set today's and the next
 * due date as the service-date instruction. In the ready state it pairs that prompt with a request
 * to click Finish; every other state uses the base instruction.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate;
using PRIRONOR.Calralio.Style.Controls;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.ServiceDate
{
    public class ServiceDateActivityViewModel : ServiceDateBaseActivityViewModel
    {
        protected override string ServiceDateInstruction => AquariusText.SetTodayAndNextServiceDueDate;

        public override Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {

                    case ServiceDateActivityState.ReadyState:
                        return new Instruction(ServiceDateInstruction, AquariusText.ClickFinishToSaveNewDates);

                    default:
                        return base.Instruction;
                }
            }
        }

        public ServiceDateActivityViewModel(ServiceDateBaseActivity activity, IEventNotifier eventNotifier)
            : base(activity, eventNotifier)
        { }
    }
}
