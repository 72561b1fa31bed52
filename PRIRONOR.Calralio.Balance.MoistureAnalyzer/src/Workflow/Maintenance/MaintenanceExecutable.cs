/*
 * Runs the moisture analyzer's maintenance flow on top of the shared base class. The constructor
 * creates the dashboard activity. The class also overrides the handler for completion of the
 * service-data sub-workflow. If that workflow can finish, the handler closes its chapter and
 * appends a mandatory final-steps chapter. Otherwise, when the last chapter's first item passed,
 * it marks the as-left certificate final and closes the as-left workflow.
 */
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Balance.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Balance.Workflow.ServiceData;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Record;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PRIRONOR.Calralio.Balance.Checklist.FinalSteps;
using PRIRONOR.Calralio.Balance.Workflow.Maintenance;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow.Maintenance
{
    public class MaintenanceExecutable : MaintenanceBaseExecutable
    {

        public MaintenanceExecutable(IRecordService recordService, IActivityFactory activityFactory, ICleaningAndInspectionWorkflow cleaningAndInspectionWorkflow, IAsFoundTestWorkflow asFoundTestWorkflow, IAsLeftTestWorkflow asLeftTestWorkflow, IServiceDataWorkflow serviceDataWorkflow, ICore core, IDsmService dsmService, IMediaManager mediaManager, IBalance balance, bool hasCreateRecordActivity = false)
            : base(recordService, activityFactory, cleaningAndInspectionWorkflow, asFoundTestWorkflow, asLeftTestWorkflow, serviceDataWorkflow, hasCreateRecordActivity)
        {
            // Built after the base constructor, so the dashboard receives this fully initialized
            // executable.
            DashBoard = new MaintenanceActivity(this, core, dsmService, mediaManager, balance);
        }

        protected override void _serviceDataWorkflow_Completed(object sender, EventArgs e)
        {
            if (_serviceDataWorkflow.CanFinish)
            {
                // Last() throws if Chapters is empty, so this assumes the service-data chapter has
                // already been added.
                Chapters.Last().IsOpen = false;
                _activeSubWorkflows.Remove(_serviceDataWorkflow);

                var chapter = new Chapter { Name = _activityFactory.GetActivityDisplayName(typeof(FinalStepsActivity)) };
                _finalStepsItem = new ActivityWorkflowItem(_activityFactory, typeof(FinalStepsActivity), chapter)
                {
                    IsMandatory = true,
                };
                // The handler is attached before the chapter is added, so a completion is not
                // missed.
                _finalStepsItem.Completed += _finalStepsActivity_Completed;
                chapter.AddItem(_finalStepsItem);
                Chapters.Add(chapter);

                // Drops the head of the upcoming list; this throws if no upcoming chapter remains.
                UpcomingChapters.RemoveAt(0);
            }
            else
            {
                // First() throws on an empty chapter, so this needs at least one item in the last
                // chapter.
                if (Chapters.Last().Items.First().Result == ExecutorResult.Passed)
                {
                    // The as cast yields null when the first as-left item is not a certificate,
                    // and the flag is then skipped.
                    var certificateWorkflowItem = _asLeftTestWorkflow.Chapters.First().Items.First() as CertificateWorkflowItem;
                    if(certificateWorkflowItem != null)
                        certificateWorkflowItem.IsFinal = true;

                    CloseChaptersForWorkflow(_asLeftTestWorkflow);
                    _activeSubWorkflows.Remove(_asLeftTestWorkflow);
                }
            }
        }
    }
}
