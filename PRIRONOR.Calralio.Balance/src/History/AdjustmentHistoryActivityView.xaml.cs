/*
 * Code-behind for the adjustment history view; its constructor only loads the layout defined in
 * XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.History
{
    public partial class AdjustmentHistoryActivityView : ActivityView
    {
        public AdjustmentHistoryActivityView()
        {
            InitializeComponent();
        }
    }
}
