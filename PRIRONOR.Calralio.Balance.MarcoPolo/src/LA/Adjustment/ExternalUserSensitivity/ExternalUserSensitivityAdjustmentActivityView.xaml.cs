/*
 * Code-behind for the LA external sensitivity adjustment view; its constructor only loads the XAML
 * markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LA.Adjustment.ExternalUserSensitivity
{
	/// <summary>
	/// Interaction logic for ExternalUserSensitivityAdjustmentActivityView.xaml
	/// </summary>
	public partial class ExternalUserSensitivityAdjustmentActivityView : UserControl
	{
		public ExternalUserSensitivityAdjustmentActivityView()
		{
			InitializeComponent();
		}
	}
}
