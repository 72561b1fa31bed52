/*
 * Code-behind for the functional test report view. Its constructor only calls InitializeComponent
 * to load the XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.FunctionalTestReport
{
    /// <summary>
    /// Interaction logic for FunctionalTestReportActivityView.xaml
    /// </summary>
    public partial class FunctionalTestReportActivityView : UserControl
    {
        public FunctionalTestReportActivityView()
        {
            InitializeComponent();
        }
    }
}
