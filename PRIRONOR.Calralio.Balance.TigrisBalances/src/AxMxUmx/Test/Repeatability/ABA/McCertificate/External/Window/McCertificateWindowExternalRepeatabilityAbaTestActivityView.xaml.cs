/*
 * Code-behind for the WPF view of the McCertificate external window repeatability ABA test; it
 * only builds its XAML content.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.McCertificate.External.Window
{
    public partial class McCertificateWindowExternalRepeatabilityAbaTestActivityView : ActivityView
    {
        public McCertificateWindowExternalRepeatabilityAbaTestActivityView()
        {
            InitializeComponent();
        }
    }
}
