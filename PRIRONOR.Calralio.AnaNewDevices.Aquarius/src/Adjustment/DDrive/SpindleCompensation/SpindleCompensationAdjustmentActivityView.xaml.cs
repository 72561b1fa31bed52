/*
 * Pairs the WPF view for the spindle compensation step with a view model that only supplies texts:
 * the general instruction, three alternative messages for a dDrive that is missing from DSM, has a
 * different customer id or is not detected, and a service manual string. All behaviour stays in
 * ModifyModuleDataBaseActivityViewModel.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Style.Controls;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.SpindleCompensation
{
    /// <summary>
    /// Interaction logic for SpindleCompensationAdjustmentActivityView.xaml
    /// </summary>
    public partial class SpindleCompensationAdjustmentActivityView : UserControl
    {
        public SpindleCompensationAdjustmentActivityView()
        {
            // Loads the control's XAML; named elements from the markup are not set until this has
            // run.
            this.InitializeComponent();
        }
    }

    public class SpindleCompensationAdjustmentActivityViewModel : BaseClasses.Data.ModifyModuleData.ModifyModuleDataBaseActivityViewModel
    {
        protected override string InstructionText { get { return AquariusText.SpindleCompensationInstruction; } }

        protected override string NotInDsmInstruction { get { return AquariusText.ConnectedDDriveDoesNotExistInDsm; } }
        protected override string HasDifferentCustomerIdInstruction { get { return AquariusText.ConnectedDDriveHasDifferentCustomerId; } }
        protected override string NoModuleInstruction { get { return AquariusText.NoDDriveDetectedDataActivity; } }
        protected override string ChecklistServiceManualNumber { get { return "ServiceManual"; } }

        /// <summary>
        /// Requiring the concrete SpindleCompensationAdjustmentActivity means this view model can
        /// be built only around that activity.
        /// </summary>
        public SpindleCompensationAdjustmentActivityViewModel(SpindleCompensationAdjustmentActivity activity, 
                                                              IMediaManager mediaManager, IEventNotifier eventNotifier)
            : base(activity, mediaManager, eventNotifier)
        {

        }
    }
}
