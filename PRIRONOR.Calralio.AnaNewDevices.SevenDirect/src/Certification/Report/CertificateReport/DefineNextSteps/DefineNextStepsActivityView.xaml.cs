/*
 * Code-behind for the define next steps view; the constructor only loads the control's
 * XAML-defined content through InitializeComponent, with no further logic.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.DefineNextSteps
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DefineNextStepsActivityView.xaml
    /// </summary>
    public partial class DefineNextStepsActivityView : UserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DefineNextStepsActivityView()
        {
            InitializeComponent();
        }
    }
}
