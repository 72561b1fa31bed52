/*
 * Code-behind for the next-steps view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.DefineNextSteps
{
    /// <summary>
    /// Interaction logic for AnaNewDevicesDefineNextStepsBaseActivityView.xaml
    /// </summary>
    public partial class AnaNewDevicesDefineNextStepsBaseActivityView : UserControl
    {
        /// <summary>
        /// Creates the control from its markup.
        /// </summary>
        public AnaNewDevicesDefineNextStepsBaseActivityView()
        {
            // Builds the element tree defined in the XAML.
            InitializeComponent();
        }
    }
}
