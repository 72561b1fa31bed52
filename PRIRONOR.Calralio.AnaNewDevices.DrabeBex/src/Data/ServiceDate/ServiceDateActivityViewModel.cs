/*
 * Binds a service-date activity to the shared service-date view model and adds only the
 * instruction text shown to the user.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.ServiceDate
{
    public class ServiceDateActivityViewModel : ServiceDateBaseActivityViewModel
    {
        protected override string ServiceDateInstruction => Text.ServiceDateInstruction;

        public ServiceDateActivityViewModel(ServiceDateBaseActivity activity, IEventNotifier eventNotifier) : base(activity, eventNotifier)
        {
        }
    }
}
