/*
 * Hosts the dSens adjustment view. Its abstract view model always shows remarks and builds one
 * instruction from the activity's state. The checks are ordered: running test, then DSM presence,
 * then customer id. The first that applies wins, so a module that is missing from DSM and also has
 * another customer id shows only the DSM warning. Except while running, every message ends with
 * the after-adjustment note.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.Style.Controls;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Adjustment.DSensor
{
    /// <summary>
    /// Interaction logic for DSensorAdjustmentBaseActivityView.xaml
    /// </summary>
    public partial class DSensorAdjustmentBaseActivityView : UserControl
    {
        public DSensorAdjustmentBaseActivityView()
        {
            this.InitializeComponent();
        }
    }

    public abstract class DSensorAdjustmentBaseActivityViewModel : ChecklistTestBaseActivityViewModel
    {
        /// <summary>
        /// Kept as the concrete activity type so that the DSM and customer id flags can be read
        /// without a cast.
        /// </summary>
        private readonly DSensorAdjustmentBaseActivity _activity;
        protected override string ChecklistServiceManualNumber { get { return "ServiceManual"; } }

        public override bool ShowRemarks
        {
            get { return true; }
        }

        public override Instruction Instruction
        {
            get
            {
                if (IsTestRunning)
                {
                    // Checked first, so while the adjustment runs no module warning or note is
                    // shown.
                    return new Instruction(AquariusText.AdjustmentIsRunning, AquariusText.PerformAdjustmentAndReturnToLars);
                }
                if (!_activity.ModulesAreInDsm)
                {
                    // The three parts are joined with "\n": the warning, the start prompt and the
                    // after-adjustment note. RedError marks the case while the start prompt still
                    // lets the user proceed.
                    return new Instruction(AquariusText.ConnectedDSensDoesNotExistInDsm + "\n"
                                         + AquariusText.ClickAdjustmentButtonToStartAdjustment + "\n"
                                         + AquariusText.AfterASensorAdjustmentNote,
                                           AquariusText.AfterAdjustmentsClickFinish, InstructionCharacter.RedError);
                }
                if (!_activity.ModulesHaveSameCustomerIdAsEva)
                {
                    return new Instruction(AquariusText.ConnectedDSensHasDifferentCustomerId + "\n"
                                         + AquariusText.ClickAdjustmentButtonToStartAdjustment + "\n"
                                         + AquariusText.AfterASensorAdjustmentNote,
                                           AquariusText.AfterAdjustmentsClickFinish, InstructionCharacter.RedError);
                }
                // The normal case also appends the note, so the note appears in every state except
                // a running test.
                return new Instruction(AquariusText.ClickAdjustmentButtonToStartAdjustment + "\n"
                                    + AquariusText.AfterASensorAdjustmentNote,
                                      AquariusText.AfterAdjustmentsClickFinish);
            }
        }

        public DSensorAdjustmentBaseActivityViewModel(DSensorAdjustmentBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            _activity = activity;
        }
    }
}
