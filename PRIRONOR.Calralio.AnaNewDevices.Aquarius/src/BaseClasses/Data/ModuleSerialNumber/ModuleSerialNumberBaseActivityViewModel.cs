/*
 * Abstract view model for serial-number activities. It only sets the checklist manual key to
 * "ServiceManual" and passes its constructor arguments to the inherited view model.
 */
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleSerialNumber
{
    public abstract class ModuleSerialNumberBaseActivityViewModel : ModifyModuleData.ModifyModuleDataBaseActivityViewModel
    {
        protected override string ChecklistServiceManualNumber => "ServiceManual";

        public ModuleSerialNumberBaseActivityViewModel(ModuleSerialNumberBaseActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier) : base(activity, mediaManager, eventNotifier)
        {
        }
    }
}
