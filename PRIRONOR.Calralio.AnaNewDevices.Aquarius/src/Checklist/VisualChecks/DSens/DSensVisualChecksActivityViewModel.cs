/*
 * View model for dSens visual checks. It sets the shared module instruction text and
 * "InspectionSopLink" manual key, and passes the activity and media manager to the Aquarius base
 * view model.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.DSens
{
    public class DSensVisualChecksActivityViewModel : AquariusModuleChecklistBaseActivityViewModel
    {
        protected override string InstructionText => AquariusText.ModulesVisualChecksInstruction;
        protected override string ChecklistServiceManualNumber => "InspectionSopLink";

        public DSensVisualChecksActivityViewModel(DSensVisualChecksActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {

        }
    }
}
