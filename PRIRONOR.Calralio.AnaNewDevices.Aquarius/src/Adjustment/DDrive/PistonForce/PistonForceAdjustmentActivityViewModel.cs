/*
 * View model for the standalone piston force activity: it only hands the modify-module-data view
 * model base the DDrive texts to show in each case the base distinguishes.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.PistonForce
{
    /// <summary>
    /// Standalone variant, so it has no text for selected modules that are not connected.
    /// </summary>
    public class PistonForceAdjustmentActivityViewModel : ModifyModuleDataBaseActivityViewModel
    {
        protected override string InstructionText => AquariusText.PistonForceAdjustmentInstruction;
        protected override string NotInDsmInstruction => AquariusText.ConnectedDDriveDoesNotExistInDsm;
        protected override string HasDifferentCustomerIdInstruction => AquariusText.ConnectedDDriveHasDifferentCustomerId;
        protected override string NoModuleInstruction => AquariusText.NoDDriveDetectedDataActivity;
        /// <summary>
        /// A literal value, unlike the other texts, which come from AquariusText resources.
        /// </summary>
        protected override string ChecklistServiceManualNumber => "ServiceManual";

        /// <summary>
        /// Takes the standalone activity class, so the container resolves that variant.
        /// </summary>
        public PistonForceAdjustmentActivityViewModel(PistonForceAdjustmentActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier) : 
            base(activity, mediaManager, eventNotifier) { }
    }
}
