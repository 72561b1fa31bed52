/*
 * Code-behind for the change history view; its constructor only loads the layout defined in XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.History
{
    public partial class ChangeHistoryActivityView : ActivityView
    {
        public ChangeHistoryActivityView()
        {
            InitializeComponent();
        }
    }
}
