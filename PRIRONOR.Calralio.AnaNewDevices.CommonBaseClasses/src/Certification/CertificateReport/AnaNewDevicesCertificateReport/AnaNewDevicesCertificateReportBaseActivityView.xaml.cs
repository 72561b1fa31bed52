/*
 * Code-behind for a WPF user control whose layout lives in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.AnaNewDevicesCertificateReport
{
    /// <summary>
    ///     Interaction logic for AnaNewDevicesCertificateReportBaseActivityView.xaml
    /// </summary>
    public partial class AnaNewDevicesCertificateReportBaseActivityView : UserControl
    {
        public AnaNewDevicesCertificateReportBaseActivityView()
        {
            // Builds the controls declared in the XAML; without it the control stays empty.
            InitializeComponent();
        }
    }
}
