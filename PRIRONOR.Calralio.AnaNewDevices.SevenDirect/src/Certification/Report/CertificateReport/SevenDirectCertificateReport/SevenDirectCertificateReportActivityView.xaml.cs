/*
 * Code-behind for the report step's view. It only loads the XAML-defined layout, and the behavior
 * lives in the bound view model.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.SevenDirectCertificateReport
{
  /// <summary>
  /// Interaction logic for SevenDirectCertificateReportActivityView.xaml
  /// </summary>
  public partial class SevenDirectCertificateReportActivityView : UserControl
  {
    public SevenDirectCertificateReportActivityView()
    {
      InitializeComponent();
    }
  }
}
