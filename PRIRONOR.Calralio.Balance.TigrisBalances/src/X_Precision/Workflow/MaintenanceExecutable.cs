/*
 * Defines the maintenance workflow executable for these balances on top of the shared maintenance
 * base, which receives the record service, activity factory and the cleaning, as-found, as-left
 * and service data sub-workflows. The constructor also keeps the balance and builds the dashboard
 * activity from it. When the service data workflow completes and can finish, the handler closes
 * the as-left test and service data parts and marks a leading certificate item as final. It then
 * appends the closing chapters: an optional create-record chapter when requested, followed by a
 * mandatory final steps chapter, and trims the upcoming chapter list by one entry per chapter
 * appended.
 */
using System;
using System.Linq;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Checklist.FinalSteps;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Balance.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Workflow.ServiceData;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.X_Precision.Workflow
{
    /// <summary>
    /// MaintenanceExecutable class.
    /// </summary>
    public class MaintenanceExecutable : MaintenanceBaseExecutable
    {
        /// <summary>
        /// Gets the Balance.
        /// </summary>
        protected IBalance Balance { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaintenanceExecutable" /> class.
        /// </summary>
        /// <param name="recordService">The instance of record service.</param>
        /// <param name="activityFactory">The instance of activity factory.</param>
        /// <param name="cleaningAndInspectionWorkflow">The cleaning and inspection workflow.</param>
        /// <param name="asFoundTestWorkflow">The instance of as found test workflow.</param>
        /// <param name="asLeftTestWorkflow">The instance of as left test workflow.</param>
        /// <param name="serviceDataWorkflow">The service data workflow.</param>
        /// <param name="core">The core implementation.</param>
        /// <param name="dsmService">The dsm-database.</param>
        /// <param name="mediaManager">The media manager.</param>
        /// <param name="balance">The balance.</param>
        /// <param name="hasCreateRecordActivity">The flag acivity must to create record.</param>
        public MaintenanceExecutable(
            IRecordService recordService,
            IActivityFactory activityFactory,
            ICleaningAndInspectionWorkflow cleaningAndInspectionWorkflow,
            IAsFoundTestWorkflow asFoundTestWorkflow,
            IAsLeftTestWorkflow asLeftTestWorkflow,
            IServiceDataWorkflow serviceDataWorkflow,
            ICore core,
            IDsmService dsmService,
            IMediaManager mediaManager,
            IBalance balance,
            bool hasCreateRecordActivity = false)
            : base(
                recordService,
                activityFactory,
                cleaningAndInspectionWorkflow,
                asFoundTestWorkflow,
                asLeftTestWorkflow,
                serviceDataWorkflow,
                hasCreateRecordActivity)
        {
            // The balance is checked before anything uses it, because the dashboard below is built
            // from the stored property.
            if (balance == null)
            {
                throw new ArgumentNullException(nameof(balance));
            }

            Balance = balance;

            // The dashboard is created last so that it receives the balance already assigned
            // above.
            DashBoard = new MaintenanceActivity(this, core, dsmService, mediaManager, Balance);
        }

        /// <summary>
        /// Method executed on service data workflow completed.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event params.</param>
        protected override void _serviceDataWorkflow_Completed(object sender, EventArgs e)
        {
            // Nothing changes when the service data workflow cannot finish; the chapters stay as
            // they are.
            if (_serviceDataWorkflow.CanFinish)
            {
                // The as-left test chapters are closed and that workflow leaves the active set, so
                // it no longer takes part in the run.
                this.CloseChaptersForWorkflow(_asLeftTestWorkflow);
                _activeSubWorkflows.Remove(_asLeftTestWorkflow);

                // First() throws if the as-left workflow has no chapter or its first chapter has
                // no item; the as cast yields null when that item is not a certificate item.
                var certificateWorkflowItem = _asLeftTestWorkflow.Chapters.First().Items.First() as CertificateWorkflowItem;

                if (certificateWorkflowItem != null)
                {
                    // Only a certificate item found in that first position is marked as final;
                    // otherwise this step is skipped.
                    certificateWorkflowItem.IsFinal = true;
                }

                // This closes the last chapter present before any new chapter is appended; moving
                // it after the Add calls would close a newly added chapter instead.
                Chapters[Chapters.Count - 1].IsOpen = false;
                _activeSubWorkflows.Remove(_serviceDataWorkflow);

                // With a create-record activity, two chapters are appended: the optional record
                // chapter first, then final steps.
                if (_hasCreateRecordActivity)
                {
                    var createRecordChapter = new Chapter { Name = _activityFactory.GetActivityDisplayName(CreateRecordActivity) };
                    // The record item is not mandatory, so the workflow can finish without
                    // creating a record.
                    _createCustomerReportItem = new ActivityWorkflowItem(
                        _activityFactory,
                        CreateRecordActivity,
                        createRecordChapter) { IsMandatory = false };
                    _createCustomerReportItem.Completed += _createCustomerReport_Completed;
                    createRecordChapter.AddItem(_createCustomerReportItem);
                    Chapters.Add(createRecordChapter);

                    var finalStepsChapter = new Chapter { Name = _activityFactory.GetActivityDisplayName(typeof(FinalStepsActivity)) };
                    _finalStepsItem = new ActivityWorkflowItem(
                        _activityFactory,
                        typeof(FinalStepsActivity),
                        finalStepsChapter) { IsMandatory = true };
                    _finalStepsItem.Completed += _finalStepsActivity_Completed;
                    finalStepsChapter.AddItem(_finalStepsItem);
                    Chapters.Add(finalStepsChapter);

                    // Two head entries are removed from the upcoming list, one for each chapter
                    // appended in this branch.
                    UpcomingChapters.RemoveAt(0);
                    UpcomingChapters.RemoveAt(0);
                }
                else
                {
                    // Without a create-record activity, only the mandatory final steps chapter is
                    // appended.
                    var finalStepsChapter = new Chapter { Name = _activityFactory.GetActivityDisplayName(typeof(FinalStepsActivity)) };
                    _finalStepsItem = new ActivityWorkflowItem(
                        _activityFactory,
                        typeof(FinalStepsActivity),
                        finalStepsChapter) { IsMandatory = true };
                    _finalStepsItem.Completed += _finalStepsActivity_Completed;
                    finalStepsChapter.AddItem(_finalStepsItem);
                    Chapters.Add(finalStepsChapter);
                    // A single head entry is removed here because only one chapter was appended.
                    UpcomingChapters.RemoveAt(0);
                }
            }
        }
    }
}
