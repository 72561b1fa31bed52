/*
 * Code-behind for the WPF view of the external window repeatability ABA test; it only loads its
 * XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.External.Window
{
    public partial class WindowExternalRepeatabilityAbaTestActivityView : ActivityView
    {
        public WindowExternalRepeatabilityAbaTestActivityView()
        {
            InitializeComponent();
        }
    }
}
