/*
 * Code-behind for the create certificate view; the constructor only loads the control's
 * XAML-defined content through InitializeComponent, with no further logic.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.CreateCertificate
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CreateCertificateActivityView.xaml.
    /// </summary>
    public partial class CreateCertificateActivityView : UserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CreateCertificateActivityView()
        {
            InitializeComponent();
        }
    }
}
