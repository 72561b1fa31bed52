/*
 * Code-behind for a WPF user control whose constructor only loads its XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Sensitivity.ExternalUser
{
	public partial class ExternalUserSensitivityAdjustmentActivityView : UserControl
	{
		public ExternalUserSensitivityAdjustmentActivityView()
		{
			InitializeComponent();
		}
	}
}
