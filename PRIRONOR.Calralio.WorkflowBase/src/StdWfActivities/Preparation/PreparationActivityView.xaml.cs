/*
 * Code-behind for the preparation view; it only loads the XAML layout through InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.WorkflowBase.StdWfActivities.Preparation
{
	/// <summary>
	/// Interaktionslogik für PreparationActivityView.xaml
	/// </summary>
	public partial class PreparationActivityView : ActivityView
	{
		public PreparationActivityView()
		{
			InitializeComponent();
		}
	}
}
