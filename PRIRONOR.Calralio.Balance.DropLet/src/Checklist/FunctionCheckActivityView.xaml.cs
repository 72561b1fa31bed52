/*
 * Code-behind of the function check view; the constructor only loads its XAML markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DropLet.Checklist
{
    public partial class FunctionCheckActivityView : ActivityView
    {
        public FunctionCheckActivityView()
        {
            InitializeComponent();
        }
    }
}
