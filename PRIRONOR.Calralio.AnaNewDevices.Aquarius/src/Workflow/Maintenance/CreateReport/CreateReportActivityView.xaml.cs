/*
 * Code-behind for the report-creation view; the constructor only loads the content defined in its
 * XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.CreateReport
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
