/*
 * Code-behind for the XP home activity view, which only loads its XAML-defined layout.
 */
using PRIRONOR.Calralio.Style.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XP.HomeActivity
{
	/// <summary>
	/// Interaction logic for HomeActivityView
	/// </summary>
	public partial class HomeActivityView : UserControl
	{
		public HomeActivityView()
		{
			InitializeComponent();
		}
	}
}
