/*
 * Code-behind for the main device visual-checks view; its constructor only loads the layout
 * declared in XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.MainDevice
{
	/// <summary>
	/// Interaction logic for MainDeviceVisualChecksActivityView.xaml
	/// </summary>
	public partial class MainDeviceVisualChecksActivityView : UserControl
	{
		public MainDeviceVisualChecksActivityView()
		{
            InitializeComponent();
		}
	}
}
