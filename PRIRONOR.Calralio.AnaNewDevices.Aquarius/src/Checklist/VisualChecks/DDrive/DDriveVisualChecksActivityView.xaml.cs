/*
 * Code-behind for the DDrive visual-checks view; its constructor only loads the layout declared in
 * XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.DDrive
{
	/// <summary>
	/// Interaction logic for DDriveVisualChecksActivityView.xaml
	/// </summary>
	public partial class DDriveVisualChecksActivityView : UserControl
	{
		public DDriveVisualChecksActivityView()
		{
			InitializeComponent();
		}
    }
}
