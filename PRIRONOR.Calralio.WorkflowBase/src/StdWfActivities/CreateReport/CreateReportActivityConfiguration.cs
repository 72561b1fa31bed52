/*
 * Holds the editable settings of the report-creation activity as public fields, which the activity
 * reads live through its properties. The constructor fills every field from resource texts via
 * resetToDefault, so a new instance is complete without further setup.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.WorkflowBase.Properties;
using PRIRONOR.Calralio.Properties;


namespace PRIRONOR.Calralio.WorkflowBase.StdWfActivities.CreateReport
{
	public class CreateReportActivityConfiguration
	{
		public string Name;
		public string WaitForCreationInstructionText;
		public string CreatingInstructionText;
		public string CreatedInstructionText;
		public string CreatingFailedInstructionText;
		public string FinishedInstructionText;
		public string ProceedLabelCreated;
		public string ProceedLabelDefault;
		public string InstructionTitle;
		public string InstructionClickNext;
		public string InstructionGoToDsm;
		public string NoPermissionInstructionText;
		public bool IsRemarkVisible;
		public bool HasPermission;

		public CreateReportActivityConfiguration()
		{
			resetToDefault();
		}

		public void resetToDefault()
		{
			Name = WorkflowBaseText.CreateReport;
			WaitForCreationInstructionText = WorkflowBaseText.ClickNextToCreateTheReport;
			CreatingInstructionText = WorkflowBaseText.PleaseWait;
			CreatedInstructionText = WorkflowBaseText.ReportIsSuccessfullySendToDsmMyWork;
			CreatingFailedInstructionText = WorkflowBaseText.ReportCreationFailed;
			// By default the finished step shows no text.
			FinishedInstructionText = "";
			ProceedLabelCreated = PRIRONOR.Calralio.Properties.Text.Finish;
			ProceedLabelDefault = PRIRONOR.Calralio.Properties.Text.Next;
			InstructionTitle = WorkflowBaseText.InstructionsTitle;
			InstructionClickNext = WorkflowBaseText.IfNextIsClicked;
			InstructionGoToDsm = WorkflowBaseText.GoToDsmMyWorkToCreateThePdf;
			NoPermissionInstructionText = WorkflowBaseText.CertificateUserRightsError;
			// By default the remark input is shown and permission is granted; setting
			// HasPermission to false before setConfiguration makes the activity start in
			// UserHasNoRights.
			IsRemarkVisible = true;
			HasPermission = true;
		}
	}
}
