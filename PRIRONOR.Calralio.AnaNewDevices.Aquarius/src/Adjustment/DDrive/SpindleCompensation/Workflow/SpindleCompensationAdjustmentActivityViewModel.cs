/*
 * Supplies the spindle compensation texts for the generic module-data workflow view model. Each
 * override returns a localized AquariusText message for one case the base distinguishes: the
 * instruction itself, a missing module, a module absent from DSM, a different customer id, or a
 * selected module that is not connected.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.SpindleCompensation.Workflow
{
    public class SpindleCompensationAdjustmentActivityViewModel : ModifyModuleDataWorkflowBaseActivityViewModel
    {
        protected override string InstructionText => AquariusText.SpindleCompensationInstruction;
        protected override string NotInDsmInstruction => AquariusText.ConnectedDDriveDoesNotExistInDsm;
        protected override string HasDifferentCustomerIdInstruction => AquariusText.ConnectedDDriveHasDifferentCustomerId;
        protected override string NoModuleInstruction => AquariusText.NoDDriveDetectedDataActivity;
        protected override string SelectedModuleNotConnectedInstruction => AquariusText.SelectedDDrivesNotConnected;
        /// <summary>
        /// This is a literal key rather than a localized text, unlike the other overrides.
        /// </summary>
        protected override string ChecklistServiceManualNumber => "ServiceManual";
        public SpindleCompensationAdjustmentActivityViewModel(SpindleCompensationAdjustmentActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier) :
            base(activity, mediaManager, eventNotifier)
        {}
    }
}
