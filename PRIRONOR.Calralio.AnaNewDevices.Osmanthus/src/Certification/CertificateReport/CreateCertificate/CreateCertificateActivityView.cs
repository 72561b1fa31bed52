/*
 * Code-behind for the certificate-creation view; it only loads the XAML-defined control.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.CertificateReport.CreateCertificate
{
    public partial class CreateCertificateActivityView : UserControl
    {
        public CreateCertificateActivityView()
        {
            InitializeComponent();
        }
    }
}
