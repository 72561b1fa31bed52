/*
 * Code-behind for the main device cleaning view; its constructor only loads the layout declared in
 * XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.Cleaning.MainDevice
{
	/// <summary>
	/// Interaction logic for MainDeviceCleaningActivityView.xaml
	/// </summary>
	public partial class MainDeviceCleaningActivityView : UserControl
	{
		public MainDeviceCleaningActivityView()
		{
            InitializeComponent();
		}
	}
}
