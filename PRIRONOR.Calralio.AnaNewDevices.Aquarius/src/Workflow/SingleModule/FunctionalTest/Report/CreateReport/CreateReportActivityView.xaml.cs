/*
 * Code-behind for the single-module report creation view; its constructor only loads the XAML
 * layout through the generated InitializeComponent.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.CreateReport
{
    public partial class CreateReportActivityView : UserControl
    {
        public CreateReportActivityView()
        {
            InitializeComponent();
        }
    }
}
