/*
 * Code-behind of an activity view whose constructor does nothing but build the layout declared in
 * its markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.Analytical.McpToleranceProfile
{
    public partial class LoadMcpToleranceProfileSettingsActivityView : ActivityView
    {
        public LoadMcpToleranceProfileSettingsActivityView()
        {
            InitializeComponent();
        }
    }
}
