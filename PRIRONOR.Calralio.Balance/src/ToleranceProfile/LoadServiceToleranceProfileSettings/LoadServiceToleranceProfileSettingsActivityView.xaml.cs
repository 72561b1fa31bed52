/*
 * Code-behind for the activity's view; its constructor only builds the XAML-defined component tree
 * through InitializeComponent.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile.LoadServiceToleranceProfileSettings
{

	public partial class LoadServiceToleranceProfileSettingsActivityView : ActivityView
	{
        public LoadServiceToleranceProfileSettingsActivityView()
		{
			this.InitializeComponent();
		}
    }
}
