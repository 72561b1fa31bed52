/*
 * Code-behind of the cleaning checklist view; the constructor only loads its XAML markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DropLet.Checklist
{
    public partial class CleaningActivityView : ActivityView
    {
        public CleaningActivityView()
        {
            InitializeComponent();
        }
    }
}
