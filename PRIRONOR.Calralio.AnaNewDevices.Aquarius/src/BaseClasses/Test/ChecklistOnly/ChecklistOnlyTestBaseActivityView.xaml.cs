/*
 * Code-behind for the checklist-only test view, a WPF UserControl that only loads its XAML.
 */
using System.Windows.Controls;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.ChecklistOnly
{
	public partial class ChecklistOnlyTestBaseActivityView : UserControl
	{
     	public ChecklistOnlyTestBaseActivityView()
		{
			this.InitializeComponent();
		}
	}
}
