/*
 * Code-behind for the standard adjustment view; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Standard
{
	public partial class StandardAdjustmentActivityView : UserControl
	{
		public StandardAdjustmentActivityView()
		{
			InitializeComponent();
		}
	}
}
