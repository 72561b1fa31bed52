/*
 * Code-behind for the hoover view; its constructor loads the XAML-defined components.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Diagnostics.Hoover
{
	public partial class RdHooverActivityView : ActivityView
	{
		public RdHooverActivityView()
		{
			InitializeComponent();
		}
	}
}
