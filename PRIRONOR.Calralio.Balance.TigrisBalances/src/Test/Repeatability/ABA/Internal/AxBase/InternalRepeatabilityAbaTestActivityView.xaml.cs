/*
 * Code-behind for the activity's XAML view; its constructor only loads the markup through
 * InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Test.Repeatability.ABA.Internal.AxBase
{
    public partial class InternalRepeatabilityAbaTestActivityView
    {
        public InternalRepeatabilityAbaTestActivityView()
        {
            InitializeComponent();
        }
    }
}
