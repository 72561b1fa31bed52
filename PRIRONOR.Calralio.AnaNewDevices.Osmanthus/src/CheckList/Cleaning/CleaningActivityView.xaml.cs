/*
 * Code-behind for the cleaning checklist view; it only loads its XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CheckList.Cleaning
{
	public partial class CleaningActivityView : ActivityView
	{
		public CleaningActivityView()
		{
			InitializeComponent();
		}
	}
}
