/*
 * Code-behind for the DPump visual-checks view; its constructor only loads the layout declared in
 * XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.DPump
{
	/// <summary>
	/// Interaction logic for DPumpVisualChecksActivityView.xaml
	/// </summary>
	public partial class DPumpVisualChecksActivityView : UserControl
	{
		public DPumpVisualChecksActivityView()
		{
			InitializeComponent();
		}
    }
}
