/*
 * Code-behind for the linearity adjustment view. Its constructor only builds the component tree
 * declared in the XAML markup.
 */
using PRIRONOR.Calralio.Style.Controls;
using System.Windows.Controls;
#pragma warning disable CS1591

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Linearity.General
{
    /// <summary>
    /// Interaction logic for GeneralLinearityAdjustmentActivityView.xaml
    /// </summary>
    public partial class GeneralLinearityAdjustmentActivityView : ActivityView
    {
		public GeneralLinearityAdjustmentActivityView()
		{
			InitializeComponent();
		}
    }
}
