/*
 * Code-behind for the preparation view, an ActivityView that only loads its XAML.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation
{
    /// <summary>
    /// Interaction logic for AnaNewDevicesPreparationBaseActivityView.xaml
    /// </summary>
    public partial class AnaNewDevicesPreparationBaseActivityView : ActivityView
    {
        /// <summary>
        /// Creates the control from its markup.
        /// </summary>
        public AnaNewDevicesPreparationBaseActivityView()
        {
            // Builds the element tree defined in the XAML.
            InitializeComponent();
        }
    }
}
