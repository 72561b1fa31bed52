/*
 * Code-behind for an activity view; its constructor only loads the content declared in its XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh
{
    public partial class LoadMinWeighActivityView : ActivityView
    {
        public LoadMinWeighActivityView()
        {
            InitializeComponent();
        }
    }
}
