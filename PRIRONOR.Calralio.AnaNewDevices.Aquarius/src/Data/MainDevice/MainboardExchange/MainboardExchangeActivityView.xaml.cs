/*
 * Code-behind for the main board exchange screen; it only loads its XAML layout.
 */
using System.Windows.Controls;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice.MainboardExchange
{
	public partial class MainboardExchangeActivityView : UserControl
	{
		public MainboardExchangeActivityView()
		{
			InitializeComponent();
		}
	}
}
