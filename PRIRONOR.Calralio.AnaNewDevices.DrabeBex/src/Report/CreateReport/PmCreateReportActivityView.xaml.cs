/*
 * Code-behind that only loads the XAML layout for the variant report view.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Report.CreateReport
{
    using System.Windows;

    public partial class PmCreateReportActivityView
    {
        public PmCreateReportActivityView()
        {
            InitializeComponent();
        }
    }
}
