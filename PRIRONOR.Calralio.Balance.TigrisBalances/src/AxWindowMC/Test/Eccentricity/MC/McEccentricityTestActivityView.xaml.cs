/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Eccentricity.MC
{
	/// <summary>
	/// Interaction logic for McEccentricityTestActivityView.xaml
	/// </summary>
	public partial class McEccentricityTestActivityView : UserControl
	{
		public McEccentricityTestActivityView()
		{
			InitializeComponent();
		}
	}
}
