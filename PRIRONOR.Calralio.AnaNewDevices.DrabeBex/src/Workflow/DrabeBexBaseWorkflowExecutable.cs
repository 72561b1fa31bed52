using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.Adjustments;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.FunctionalTests;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.TestsAfterAdjustment;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow
{
    /// <summary>
    /// Base of the sample changer's report workflows (functional tests report, preventive
    /// maintenance): the customer report file of the workflow's report type, the dashboard
    /// activity and the sub-workflows that both reports share.
    /// </summary>
    public abstract class DrabeBexBaseWorkflowExecutable : ReportBaseExecutable
    {
        protected ActivityWorkflowItem _preparationItem;
        protected ActivityWorkflowItem _createReportItem;
        protected Chapter _createReportChapter;
        protected IFunctionalTestsWorkflow _functionalTestsWorkflow;
        protected IAdjustmentsWorkflow _adjustmentsWorkflow;
        protected ITestsAfterAdjustmentWorkflow _testsAfterAdjustmentWorkflow;

        protected DrabeBexBaseWorkflowExecutable(ICustomerReportFileHandler customerReportFileHandler, IRecordService recordService)
            : base(customerReportFileHandler, recordService)
        {
        }

        /// <summary>
        /// The workflow's own activity, which shows its chapters; it hands itself in when it is
        /// created.
        /// </summary>
        internal IActivity DashBoardActivity { get; set; }

        /// <summary>
        /// Opens the customer report of this workflow's type (a new file unless a suspended one
        /// is continued), shows the dashboard and initializes the shared sub-workflows.
        /// </summary>
        public override async Task InitializeAsync()
        {
            CustomerReportFileHandler.SetActTypeOfCustomerReport(TypeOfReport);
            if (!CustomerReportFileHandler.WasSuspended())
            {
                CustomerReportFileHandler.CreateFile(TypeOfReport);
            }

            DashBoard = DashBoardActivity;
            DashBoard.Completed += DashBoard_Completed;

            foreach (IWorkflow workflow in new IWorkflow[] { _functionalTestsWorkflow, _adjustmentsWorkflow, _testsAfterAdjustmentWorkflow })
            {
                await workflow.InitializeAsync();
                workflow.PropertyChanged += Workflow_PropertyChanged;
            }

            await base.InitializeAsync();
        }
    }
}
