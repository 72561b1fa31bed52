/*
 * Hosts the burette calibration view. Its abstract view model chooses which reference burette list
 * to show from the activity's BuretteVolume, always shows the balance and supplies the calibration
 * and module warning texts. It allows a checklist item to start only when no test is running,
 * there are no errors and the activity accepts the item.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration.Burette
{
    /// <summary>
    /// Interaction logic for BuretteCalibrationBaseActivityView.xaml
    /// </summary>
    public partial class BuretteCalibrationBaseActivityView : UserControl
    {
        public BuretteCalibrationBaseActivityView()
        {
            this.InitializeComponent();
        }
    }

    public abstract class BuretteCalibrationBaseActivityViewModel : CalibrationBaseActivityViewModel
    {
        private readonly BuretteCalibrationBaseActivity _activity;

        /// <summary>
        /// Each of the three flags is true only when BuretteVolume equals its own reference burette
        /// type. A volume matching none of them shows no burette list.
        /// </summary>
        public override bool ShowBuretteList10ML
        {
            get { return _activity.BuretteVolume == CalibrationToolType.ReferenceBurette10ML; }
        }

        public override bool ShowBuretteList5ML
        {
            get { return _activity.BuretteVolume == CalibrationToolType.ReferenceBurette5ML; }
        }

        public override bool ShowBuretteList2ML
        {
            get { return _activity.BuretteVolume == CalibrationToolType.ReferenceBurette2ML; }
        }

        public override bool ShowBalance { get { return true; } }

        protected override string CalibrationInstruction
        {
            get { return AquariusText.BuretteCalibrationInstruction; }
        }

        protected override string ModuleNotInDsmInstruction
        {
            get { return AquariusText.ConnectedBuretteDoesNotExistInDsm; }
        }

        protected override string ModuleHasDifferentCustomerIdInstruction
        {
            get { return AquariusText.ConnectedBuretteHasDifferentCustomerId; }
        }

        public BuretteCalibrationBaseActivityViewModel(BuretteCalibrationBaseActivity activity, IMediaManager mediaManager)
            : base(activity, mediaManager)
        {
            _activity = activity;
        }

        /// <summary>
        /// All three conditions are required. For example, with no test running and no errors but
        /// CanTestItemStart returning false, the item cannot be executed.
        /// </summary>
        protected override bool CanExecuteTest(IChecklistTestItem checklistTestItem)
        {
            return !IsTestRunning && !HasErrors && _activity.CanTestItemStart(checklistTestItem);
        }
    }
}
