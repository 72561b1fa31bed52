/*
 * Holds the WPF view for the main device test and an abstract view model that passes the activity
 * and media manager to the shared checklist test view model.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.MainDevice
{
    /// <summary>
    /// Interaction logic for MainDeviceTestBaseActivityView.xaml
    /// </summary>
    public partial class MainDeviceTestBaseActivityView : UserControl
    {
        public MainDeviceTestBaseActivityView()
        {
            InitializeComponent();
        }
    }
    
    public abstract class MainDeviceTestBaseActivityViewModel : ChecklistTestBaseActivityViewModel
    {
        /// <summary>
        /// Sets the service manual number this view model reports to its base to "ServiceManual".
        /// </summary>
        protected override string ChecklistServiceManualNumber => "ServiceManual";

        public MainDeviceTestBaseActivityViewModel(MainDeviceTestBaseActivity activity, IMediaManager mediaManager) : base(activity, mediaManager)
        {
        }
    }
}
