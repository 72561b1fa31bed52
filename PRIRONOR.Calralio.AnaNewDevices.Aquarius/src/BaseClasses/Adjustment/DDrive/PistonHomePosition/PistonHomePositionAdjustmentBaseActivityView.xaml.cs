/*
 * Hosts the piston home position adjustment view. Its abstract view model always shows remarks and
 * turns the activity's state into a single instruction. The checks run in a fixed order: running
 * test, then DSM presence, then customer id. The first check that applies decides the text, so a
 * running adjustment hides any module warning.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.Style.Controls;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Adjustment.DDrive.PistonHomePosition
{
    /// <summary>
    /// Interaction logic for PistonHomePositionAdjustmentBaseActivityView.xaml
    /// </summary>
    public partial class PistonHomePositionAdjustmentBaseActivityView : UserControl
    {
        public PistonHomePositionAdjustmentBaseActivityView()
        {
            this.InitializeComponent();
        }
    }

    public abstract class PistonHomePositionAdjustmentBaseActivityViewModel : ChecklistTestBaseActivityViewModel
    {
        /// <summary>
        /// Kept as the concrete activity type so that ModulesAreInDsm and
        /// ModulesHaveSameCustomerIdAsEva can be read without a cast.
        /// </summary>
        private readonly PistonHomePositionAdjustmentBaseActivity _activity;
        protected override string ChecklistServiceManualNumber { get { return "ServiceManual"; } }

        public override bool ShowRemarks
        {
            get { return true; }
        }

        public override Instruction Instruction
        {
            // Rebuilt on each read. For example, with no test running, a dDrive missing from DSM
            // and a different customer id, only the DSM warning appears, because that check
            // returns first.
            get
            {
                if (IsTestRunning)
                {
                    return new Instruction(AquariusText.AdjustmentIsRunning, AquariusText.PerformAdjustmentAndReturnToLars);
                }
                if (!_activity.ModulesAreInDsm)
                {
                    // Both error cases keep the start-adjustment prompt after a line break and
                    // mark the instruction with RedError, so the user is warned but can still
                    // start.
                    return new Instruction(AquariusText.ConnectedDDriveDoesNotExistInDsm + "\n" + AquariusText.ClickAdjustmentButtonToStartAdjustment,
                                           AquariusText.AfterAdjustmentsClickFinish, InstructionCharacter.RedError);
                }
                if (!_activity.ModulesHaveSameCustomerIdAsEva)
                {
                    return new Instruction(AquariusText.ConnectedDDriveHasDifferentCustomerId + "\n" + AquariusText.ClickAdjustmentButtonToStartAdjustment,
                                           AquariusText.AfterAdjustmentsClickFinish, InstructionCharacter.RedError);
                }
                // Reached only when no test is running and both module checks pass.
                return new Instruction(AquariusText.ClickAdjustmentButtonToStartAdjustment, AquariusText.AfterAdjustmentsClickFinish);
            }
        }

        public PistonHomePositionAdjustmentBaseActivityViewModel(PistonHomePositionAdjustmentBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            _activity = activity;
        }
    }
}
