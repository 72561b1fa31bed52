/*
 * Specializes the common service-date view model; the constructor forwards all three dependencies
 * unchanged, and only the instruction text differs.
 */
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Data
{
    public class ServiceDateBaseActivityViewModel : CommonBaseClasses.Data.ServiceDate.ServiceDateBaseActivityViewModel
    {
        /// <summary>
        /// Replaces the base instruction with this project's localized text resource.
        /// </summary>
        protected override string ServiceDateInstruction => OsmanthusText.ManageServiceDate;

        public ServiceDateBaseActivityViewModel(ServiceDateBaseActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
            : base(activity, mediaManager, eventNotifier)
        {
        }
    }
}
