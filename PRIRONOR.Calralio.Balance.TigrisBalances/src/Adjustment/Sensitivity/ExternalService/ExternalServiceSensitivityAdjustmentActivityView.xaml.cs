/*
 * Code-behind for the external service adjustment view; it only loads the view's XAML content.
 */
namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Sensitivity.ExternalService
{
	public partial class ExternalServiceSensitivityAdjustmentActivityView : PRIRONOR.Calralio.Style.Controls.ActivityView
	{
		public ExternalServiceSensitivityAdjustmentActivityView()
		{
			InitializeComponent();
		}
	}
}
