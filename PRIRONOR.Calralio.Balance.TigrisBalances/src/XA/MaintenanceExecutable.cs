/*
 * Maintenance workflow that builds on the base maintenance executable and watches its chapter
 * list. Whenever the chapter collection changes and a chapter titled with the final-steps text is
 * present, the first service-data chapter is closed. If that final-steps chapter is the last one,
 * completion of its first item is hooked so that a passed result enables finishing. The dashboard
 * is a MaintenanceActivity built from the core, DSM service, media manager and balance.
 */
using System.Collections.Specialized;
using System.Linq;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Balance.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Balance.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Workflow.ServiceData;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XA
{
    public class MaintenanceExecutable : MaintenanceBaseExecutable
    {
        public MaintenanceExecutable(IRecordService recordService, IActivityFactory activityFactory, ICleaningAndInspectionWorkflow cleaningAndInspectionWorkflow, IAsFoundTestWorkflow asFoundTestWorkflow, IAsLeftTestWorkflow asLeftTestWorkflow, IServiceDataWorkflow serviceDataWorkflow, ICore core, DSM.IDsmService dsmService, IMediaManager mediaManager, IBalance balance, bool hasCreateRecordActivity = false)
            : base(recordService, activityFactory, cleaningAndInspectionWorkflow, asFoundTestWorkflow, asLeftTestWorkflow, serviceDataWorkflow, hasCreateRecordActivity)
        {
            // Every later add or remove in Chapters reruns the handler.
            Chapters.CollectionChanged += Chapters_CollectionChanged!;
            DashBoard = new MaintenanceActivity(this, core, dsmService, mediaManager, balance);
        }

        private void Chapters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Chapters.FirstOrDefault(x => x.Name == Text.FinalStepsTitle) != null)
            {
                // Finds the service-data workflow's first chapter inside this executable's own
                // list. It throws if that workflow has no chapters or if its first chapter is not
                // in Chapters.
                Chapters[Chapters.IndexOf(_serviceDataWorkflow.Chapters.First())].IsOpen = false;

                if (Chapters.Last().Name == Text.FinalStepsTitle)
                {
                    Chapters.Last().Items.First().Completed += FinalStepsActivity_Completed!;
                }
            }
        }

        private void FinalStepsActivity_Completed(object sender, System.EventArgs e)
        {
            // Only a Passed result sets CanFinish. Other results leave it as it was, so an earlier
            // true is not cleared here.
            if (((IWorkflowItem)sender).Result == ExecutorResult.Passed)
            {
                CanFinish = true;
            }
        }
    }
}
