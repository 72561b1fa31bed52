/*
 * Code-behind for the certificate activity view; it only loads the XAML markup.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CreateCertificate
{
    #region View
    
    public partial class SevenDirectCreateCertificateBaseActivityView : UserControl
    {
        public SevenDirectCreateCertificateBaseActivityView()
        {
            InitializeComponent();
        }
    }

    #endregion
}
