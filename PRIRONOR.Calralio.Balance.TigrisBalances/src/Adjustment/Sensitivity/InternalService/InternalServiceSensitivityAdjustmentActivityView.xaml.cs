/*
 * Code-behind for the internal service adjustment view; it only loads the view's XAML content.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Sensitivity.InternalService
{
	public partial class InternalServiceSensitivityAdjustmentActivityView : UserControl
	{
		public InternalServiceSensitivityAdjustmentActivityView()
		{
			InitializeComponent();
		}
	}
}
