/*
 * Code-behind for the burette visual-checks view; its constructor only loads the layout declared
 * in XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.Burette
{
	/// <summary>
	/// Interaction logic for BuretteVisualChecksActivityView.xaml
	/// </summary>
	public partial class BuretteVisualChecksActivityView : UserControl
	{
		public BuretteVisualChecksActivityView()
		{
			InitializeComponent();
		}
    }
}
