/*
 * Code-behind of the functional test report view; its constructor only loads the XAML-defined
 * layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.FunctionalTestReport
{
    public partial class FunctionalTestReportActivityView : UserControl
    {
        public FunctionalTestReportActivityView()
        {
            InitializeComponent();
        }
    }
}
