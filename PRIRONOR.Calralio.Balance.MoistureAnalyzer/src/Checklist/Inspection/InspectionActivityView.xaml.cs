/*
 * Code-behind for the inspection checklist view; it only loads the view's XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Checklist.Inspection
{
    public partial class InspectionActivityView : ActivityView
    {
        public InspectionActivityView()
        {
            InitializeComponent();
        }
    }
}
