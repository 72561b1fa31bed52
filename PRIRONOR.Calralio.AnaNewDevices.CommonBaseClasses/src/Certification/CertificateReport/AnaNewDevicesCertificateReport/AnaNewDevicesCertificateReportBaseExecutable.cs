/*
 * Arranges the chapters of a certificate report so a new report starts with a preparation
 * activity, and the as-found test sub-workflow is added only after that preparation completes.
 * InitializeAsync builds the preparation chapter and, when there are no as-found results, takes
 * the as-found chapters out and lists that sub-workflow by name as upcoming; the preparation
 * Completed handler reverses this. The two completion overrides read the current customer report
 * and, on a checksum error, close the affected test workflow and let the report finish instead of
 * going on.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.AnaNewDevicesCertificateReport
{
    public abstract class AnaNewDevicesCertificateReportBaseExecutable : CertificateReportBaseExecutable
    {
        private readonly IActivityFactory _activityFactory;

        /// <summary>
        /// Created on each InitializeAsync call, even for a resumed report where its chapter is not
        /// inserted.
        /// </summary>
        private ActivityWorkflowItem _preparationActivity;

        public override string Name => CommonBaseClassesText.PerformCertificationTitle;

        public AnaNewDevicesCertificateReportBaseExecutable(IRecordService recordService, IActivityFactory activityFactory,
            ICertificateAsFoundTestBaseWorkflow asFoundTestWorkflow, ICertificateAsLeftTestBaseWorkflow asLeftTestWorkflow,
            ICustomerReportFileHandler customerReportFileHandler)
            : base(recordService, activityFactory, asFoundTestWorkflow, asLeftTestWorkflow, customerReportFileHandler)
        {
            _activityFactory = activityFactory;
        }

        /// <summary>
        /// A new report begins with the preparation: the as-found test is offered once it is
        /// complete. A resumed report goes on where it was.
        /// </summary>
        public override async Task InitializeAsync()
        {
            // Awaited first; the code below works on the chapter and sub-workflow lists as they
            // stand after it returns.
            await base.InitializeAsync(); 

            var chapter = new Chapter();
            _preparationActivity = new ActivityWorkflowItem(_activityFactory, CertificatePreparationActivityType, chapter) { IsMandatory = true };
            chapter.Name = _preparationActivity.Name;
            chapter.AddItem(_preparationActivity);
            // The handler is attached in both branches, though the chapter is inserted only for a
            // report without as-found results.
            _preparationActivity.Completed += _preparationActivity_Completed;
            // With no as-found results the as-found chapters are removed, the sub-workflow is
            // deactivated and named first among upcoming chapters, and the preparation chapter
            // goes first; UpdateIsNext runs after the lists change.
            if (!HasAsFoundResults)
            {
                foreach (var asFoundChapter in AsFoundTestWorkflow.Chapters)
                {
                    Chapters.Remove(asFoundChapter);
                }

                ActiveSubWorkflows.Remove(AsFoundTestWorkflow);
                UpcomingChapters.Insert(0, AsFoundTestWorkflow.Name);
                Chapters.Insert(0, chapter);
                UpdateIsNext();
            }
        }

        /// <summary>
        /// Activity type the factory builds for the preparation step; each subclass supplies it.
        /// </summary>
        protected abstract Type CertificatePreparationActivityType { get; }

        private void _preparationActivity_Completed(object sender, EventArgs e)
        {
            // Any result other than Complete leaves the as-found workflow out; on Complete its
            // chapters are appended after the current last chapter, which is closed first.
            if (_preparationActivity.Result == ExecutorResult.Complete)
            {
                Chapters.Last().IsOpen = false;
                ActiveSubWorkflows.Add(AsFoundTestWorkflow);
                UpcomingChapters.Remove(AsFoundTestWorkflow.Name);
                foreach (var subWorkflowChapter in AsFoundTestWorkflow.Chapters)
                    Chapters.Add(subWorkflowChapter);
            }
        }

        protected abstract ICustomerReportItem GetWorkflowControlDetails(ICustomerReport customerReport);

        protected override void _defineNextStepsWorkflow_Completed(object sender, EventArgs e)
        {
            // The early stop applies only while the as-left chapters are not yet present, the step
            // failed and the report's workflow control says it stopped on error.
            if (!Chapters.Contains(AsLeftTestWorkflow.Chapters.First()) &&
                DefineNextStepsWorkflow.Result == ExecutorResult.Failed && GetWorkflowControl(CustomerReportFileHandler.GetActCustomerReport()) ==
                TypeOfWorkflowControl.CustomerReportStoppedDueError)
            {
                var workflowControlDetails = GetWorkflowControlDetails(CustomerReportFileHandler.GetActCustomerReport());
                // Ordinal, case-sensitive comparisons; a report with no children or a different
                // first child takes the base path.
                if (workflowControlDetails.getNoOfChildren() > 0 && workflowControlDetails.getChild(0).getItemId() == "Error"
                    && workflowControlDetails.getChild(0).getTitle() == "ChecksumError")
                {
                    CloseChaptersForWorkflow(AsFoundTestWorkflow);
                    ActiveSubWorkflows.Remove(AsFoundTestWorkflow);
                    DefineNextStepsWorkflow.Chapter.IsOpen = false;
                    HasChecksumError = true;
                    // Returning here skips the base handler, so the report ends with the checksum
                    // flag set and finishing allowed.
                    CanFinish = true;
                    return;
                }
            }
            base._defineNextStepsWorkflow_Completed(sender, e);
        }

        protected abstract TypeOfWorkflowControl GetLastWorkflowControl(ICustomerReport customerReport);

        protected abstract ICustomerReportItem GetLastWorkflowControlDetails(ICustomerReport customerReport);

        /// <summary>
        /// Same checksum check for the certificate creation step, but it reads the last workflow
        /// control entry, tests the chapter's Result and closes the as-left workflow instead.
        /// </summary>
        protected override void _createCertificateWorkflow_Completed(object sender, EventArgs e)
        {
            if (CreateCertificateWorkflow.Chapter.Result == ExecutorResult.Failed && GetLastWorkflowControl(CustomerReportFileHandler.GetActCustomerReport()) ==
                TypeOfWorkflowControl.CustomerReportStoppedDueError)
            {
                var workflowControlDetails = GetLastWorkflowControlDetails(CustomerReportFileHandler.GetActCustomerReport());
                if (workflowControlDetails.getNoOfChildren() > 0 &&
                    workflowControlDetails.getChild(0).getItemId() == "Error" && workflowControlDetails.getChild(0).getTitle() == "ChecksumError")
                {
                    CloseChaptersForWorkflow(AsLeftTestWorkflow);
                    ActiveSubWorkflows.Remove(AsLeftTestWorkflow);
                    CreateCertificateWorkflow.Chapter.IsOpen = false;
                    HasChecksumError = true;
                    CanFinish = true;
                    return;
                }
            }
            base._createCertificateWorkflow_Completed(sender, e);
        }
    }
}
