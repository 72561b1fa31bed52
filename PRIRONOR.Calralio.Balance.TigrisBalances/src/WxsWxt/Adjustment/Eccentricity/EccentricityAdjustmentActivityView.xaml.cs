/*
 * Code-behind that only loads the XAML layout for the eccentricity adjustment screen.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Adjustment.Eccentricity
{
	/// <summary>
	/// Interaction logic for EccentricityAdjustmentActivityView.xaml
	/// </summary>
	public partial class EccentricityAdjustmentActivityView : UserControl
	{
		public EccentricityAdjustmentActivityView()
		{
			InitializeComponent();
		}
	}
}
