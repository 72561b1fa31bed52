namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.FunctionalTestsReport
{
    using PRIRONOR.Calralio.Style.Controls;
    using System.Windows;

    /// <summary>
    /// Interaction logic for FunctionalTestsReportActivityView.xaml
    /// </summary>
    public partial class FunctionalTestsReportActivityView : ActivityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionalTestsReportActivityView"/> class.
        /// </summary>
        public FunctionalTestsReportActivityView()
        {
            // Loads the empty ActivityView markup; the view has no content of its own.
            this.InitializeComponent();
        }
    }
}
