/*
 * Code-behind for the certificate creation user control; the constructor only loads its markup.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate
{
    public partial class AnaNewDevicesCreateCertificateBaseActivityView : UserControl
    {
        public AnaNewDevicesCreateCertificateBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
