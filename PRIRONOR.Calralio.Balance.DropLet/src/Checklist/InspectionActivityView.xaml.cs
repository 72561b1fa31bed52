/*
 * Code-behind of the inspection view; the constructor only loads its XAML markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DropLet.Checklist
{
    public partial class InspectionActivityView : ActivityView
    {
        public InspectionActivityView()
        {
            InitializeComponent();
        }
    }
}
