/*
 * View model for report creation. It keeps the base behaviour and overrides only the text shown
 * while waiting for the report to be created.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.CreateReport;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.CreateReport
{
    public class CreateReportActivityViewModel : CreateReportBaseActivityViewModel
    {
        public CreateReportActivityViewModel(CreateReportActivity activity) : base(activity)
        {
        }

        protected override string WaitForCreationInstructionText => AquariusText.ClickNextToCreateTheReport;
    }
}
