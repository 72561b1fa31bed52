/*
 * Abstract view model for counter activities. It supplies only two texts to the inherited workflow
 * view model: the not-connected instruction from AquariusText and the checklist manual key
 * "ServiceManual".
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleCounters
{
    public abstract class ModuleCountersBaseActivityViewModel : ModifyModuleDataWorkflowBaseActivityViewModel
    {
        protected override string SelectedModuleNotConnectedInstruction => AquariusText.SelectedModuleNotConnected;
        protected override string ChecklistServiceManualNumber => "ServiceManual";

        public ModuleCountersBaseActivityViewModel(ModuleCountersBaseActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier) : base(activity, mediaManager, eventNotifier)
        {
        }
    }
}
