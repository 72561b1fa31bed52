/*
 * View model for the maintenance report step that supplies the Aquarius prompt telling the user to
 * click Next to create the report.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.CreateReport;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.CreateReport
{
    public class CreateReportActivityViewModel : CreateReportBaseActivityViewModel
    {
        /// <summary>
        /// Overrides the base waiting text shown before the report is created.
        /// </summary>
        protected override string WaitForCreationInstructionText => AquariusText.ClickNextToCreateTheReport;

        public CreateReportActivityViewModel(CreateReportActivity activity) : base(activity)
        {
        }
    }
}
