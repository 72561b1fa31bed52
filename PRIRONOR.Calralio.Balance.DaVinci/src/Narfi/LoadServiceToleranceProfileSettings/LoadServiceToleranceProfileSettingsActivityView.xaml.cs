/*
 * Code-behind for the tolerance-profile settings view; its constructor only builds the components
 * defined in XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.LoadServiceToleranceProfileSettings
{
    public partial class LoadServiceToleranceProfileSettingsActivityView : ActivityView
    {
        public LoadServiceToleranceProfileSettingsActivityView()
        {
            InitializeComponent();
        }
    }
}
