/*
 * Adapts the common service date view model to the SevenDirect, adding only the instruction text
 * and passing the activity and services on to the base.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Data.ServiceDate
{
    public class ServiceDateActivityViewModel : ServiceDateBaseActivityViewModel
    {
        /// <summary>
        /// Same resource text that ServiceDateActivity returns as its Name.
        /// </summary>
        protected override string ServiceDateInstruction => AnaSevenText.SetServiceDate;

        public ServiceDateActivityViewModel(ServiceDateActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
            : base(activity, mediaManager, eventNotifier)
        {
        }
    }
}
