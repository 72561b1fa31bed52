/*
 * Code-behind for the serial number activity view; its constructor only loads the XAML-defined
 * components through InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;
using System.Windows;

namespace PRIRONOR.Calralio.Balance.DaVinci.MCP.SetSerialNumber
{
	/// <summary>
	/// Interaction logic for McpSerialNumberActivityView.xaml
	/// </summary>
	public partial class McpSerialNumberActivityView : ActivityView
	{
		public McpSerialNumberActivityView()
		{
			InitializeComponent();
		}
	}
}
