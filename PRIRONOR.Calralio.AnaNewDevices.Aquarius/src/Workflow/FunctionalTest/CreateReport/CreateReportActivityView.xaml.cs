/*
 * Code-behind for the report-creation view. The constructor only calls InitializeComponent to load
 * its XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.CreateReport
{
    /// <summary>
    /// Interaction logic for CreateReportActivityView.xaml
    /// </summary>
    public partial class CreateReportActivityView : UserControl
    {
        public CreateReportActivityView()
        {
            InitializeComponent();
        }
    }
}
