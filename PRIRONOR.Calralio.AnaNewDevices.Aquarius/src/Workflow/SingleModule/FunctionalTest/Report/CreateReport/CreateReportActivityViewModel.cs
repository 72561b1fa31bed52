/*
 * View model for the report creation step. It keeps the shared create-report behaviour and
 * overrides only the text shown while waiting for creation, which comes from the
 * ClickNextToCreateTheReport resource.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.CreateReport
{
    public class CreateReportActivityViewModel : BaseClasses.Workflow.CreateReport.CreateReportBaseActivityViewModel
    {
        #region constructor(s)
        public CreateReportActivityViewModel(CreateReportActivity activity) : base(activity)
        {
        }
        #endregion

        #region protected methods
        protected override string WaitForCreationInstructionText => Properties.AquariusText.ClickNextToCreateTheReport;

        #endregion
    }
}
