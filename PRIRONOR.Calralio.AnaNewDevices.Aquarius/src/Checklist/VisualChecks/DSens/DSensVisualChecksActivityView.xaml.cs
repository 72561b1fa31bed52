/*
 * Code-behind for the dSens visual-checks view; its constructor only loads the layout declared in
 * XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.DSens
{
	/// <summary>
	/// Interaction logic for DSensVisualChecksActivityView.xaml
	/// </summary>
	public partial class DSensVisualChecksActivityView : UserControl
	{
		public DSensVisualChecksActivityView()
		{
			InitializeComponent();
		}
    }
}
