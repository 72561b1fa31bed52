/*
 * Code-behind for the report-creation view; it only loads the XAML layout through
 * InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.WorkflowBase.StdWfActivities.CreateReport
{
	/// <summary>
	/// Interaktionslogik für CreateReportActivityView.xaml
	/// </summary>
	public partial class CreateReportActivityView : ActivityView
	{
		public CreateReportActivityView()
		{
			InitializeComponent();
		}
	}
}
