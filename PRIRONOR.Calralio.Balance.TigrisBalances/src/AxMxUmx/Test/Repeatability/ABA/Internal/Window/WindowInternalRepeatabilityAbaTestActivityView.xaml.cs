/*
 * Code-behind for the WPF view of the internal window repeatability ABA test; it only loads its
 * XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.Internal.Window
{
    public partial class WindowInternalRepeatabilityAbaTestActivityView : ActivityView
    {
        public WindowInternalRepeatabilityAbaTestActivityView()
        {
            InitializeComponent();
        }
    }
}
