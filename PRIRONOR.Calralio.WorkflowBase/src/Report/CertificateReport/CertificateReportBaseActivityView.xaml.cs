/*
 * Code-behind for the certificate report activity view; it only loads the XAML-defined component
 * tree and adds no behavior of its own.
 */
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Properties;

namespace PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport
{
    /// <summary>
    /// Interaction logic for CertificateReportBaseActivityView.xaml
    /// </summary>
    public partial class CertificateReportBaseActivityView : ActivityView
    {
        #region Constructor

        public CertificateReportBaseActivityView()
        {
            InitializeComponent();
        }


        #endregion
    }
}
