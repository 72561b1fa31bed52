/*
 * Code-behind for the preparation view; the constructor only loads the control's XAML-defined
 * content through InitializeComponent, and the class adds no other behaviour.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.Preparation
{
    #region Using

    using System.Windows.Controls;

    #endregion

    /// <summary>
    /// Interaction logic for ViewPreparationActivity.xaml.
    /// </summary>
    public partial class PreparationActivityView : UserControl
    {
        #region public constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public PreparationActivityView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
