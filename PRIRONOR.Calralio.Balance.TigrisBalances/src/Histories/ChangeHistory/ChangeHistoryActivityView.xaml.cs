/*
 * Code-behind for the change history view; the constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows.Automation;

using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Histories.ChangeHistory
{
    public partial class ChangeHistoryActivityView
    {
        public ChangeHistoryActivityView()
        {
            InitializeComponent();
        }
    }
}
