/*
 * Code-behind of an activity view that adds no logic; its whole content comes from the markup that
 * InitializeComponent loads.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Workflow.Configuration
{
    public partial class LoadDataActivityView : ActivityView
    {
        public LoadDataActivityView()
        {
            InitializeComponent();
        }
    }
}
