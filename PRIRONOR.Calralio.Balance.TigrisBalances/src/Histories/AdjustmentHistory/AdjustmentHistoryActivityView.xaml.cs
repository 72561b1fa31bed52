/*
 * Code-behind for the adjustment history view; the constructor only loads the view's markup
 * through InitializeComponent.
 */
using System.Windows.Automation;

using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Histories.AdjustmentHistory
{
    public partial class AdjustmentHistoryActivityView
    {
        public AdjustmentHistoryActivityView()
        {
            InitializeComponent();
        }
    }
}
