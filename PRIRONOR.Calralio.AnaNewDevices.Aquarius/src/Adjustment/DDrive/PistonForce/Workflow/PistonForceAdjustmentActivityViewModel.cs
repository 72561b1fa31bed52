/*
 * Supplies the workflow modify-module-data view model base with DDrive instruction texts; the base
 * decides which one to show.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.PistonForce.Workflow
{
    /// <summary>
    /// Same texts as the standalone view model plus the text for selected modules that are not
    /// connected.
    /// </summary>
    public class PistonForceAdjustmentActivityViewModel : ModifyModuleDataWorkflowBaseActivityViewModel
    {
        protected override string InstructionText => AquariusText.PistonForceAdjustmentInstruction;
        protected override string NotInDsmInstruction => AquariusText.ConnectedDDriveDoesNotExistInDsm;
        protected override string HasDifferentCustomerIdInstruction => AquariusText.ConnectedDDriveHasDifferentCustomerId;
        protected override string NoModuleInstruction => AquariusText.NoDDriveDetectedDataActivity;
        /// <summary>
        /// The one text the standalone view model base has no override for.
        /// </summary>
        protected override string SelectedModuleNotConnectedInstruction => AquariusText.SelectedDDrivesNotConnected;
        /// <summary>
        /// A literal value, while the other texts come from AquariusText resources.
        /// </summary>
        protected override string ChecklistServiceManualNumber => "ServiceManual";

        /// <summary>
        /// Typed to the workflow activity, so the container resolves this view model with the
        /// workflow variant.
        /// </summary>
        public PistonForceAdjustmentActivityViewModel(PistonForceAdjustmentActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier) : 
            base(activity, mediaManager, eventNotifier) { }
    }
}
