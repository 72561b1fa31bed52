using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    /// <summary>
    /// The weighing settings report screen: mode choice, certificate references, remarks and the
    /// report's settings.
    /// </summary>
    public partial class WeighingSettingsReportActivityView : ActivityView
    {
        public WeighingSettingsReportActivityView()
        {
            InitializeComponent();
        }
    }
}
