/*
 * Code-behind for the WPF view of the McCertificate internal window repeatability ABA test; it
 * only builds its XAML content.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.McCertificate.Internal.Window
{
    public partial class McCertificateWindowInternalRepeatabilityAbaTestActivityView : ActivityView
    {
        public McCertificateWindowInternalRepeatabilityAbaTestActivityView()
        {
            InitializeComponent();
        }
    }
}
