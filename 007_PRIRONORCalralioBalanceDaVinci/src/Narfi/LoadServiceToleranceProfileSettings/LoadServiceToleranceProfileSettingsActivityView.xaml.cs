using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Style.Mvvm;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.LoadServiceToleranceProfileSettings
{
    public partial class LoadServiceToleranceProfileSettingsActivityView : ActivityView
    {
        /// <summary>
        /// Code-behind only loads the XAML; all logic lives in the activity and view model.
        /// </summary>
        public LoadServiceToleranceProfileSettingsActivityView()
        {
            InitializeComponent();
        }
    }
}
