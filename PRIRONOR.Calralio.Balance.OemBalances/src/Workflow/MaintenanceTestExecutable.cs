/*
 * Runs the OEM maintenance workflow with a MaintenanceActivity dashboard. The base class receives
 * the cleaning and inspection, as-found, as-left and service data workflows. UpdateIsNext applies
 * one of three flagging rules to each chapter, chosen by the chapter's name.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Workflow.CleaningAndInspection;
using PRIRONOR.Calralio.Balance.Workflow.ServiceData;
using PRIRONOR.Calralio.Balance.Workflow.Maintenance;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.OemBalances.Workflow
{
	public class MaintenanceTestExecutable : MaintenanceBaseExecutable
	{
		public MaintenanceTestExecutable(IRecordService recordService, IActivityFactory activityFactory,
			ICleaningAndInspectionWorkflow cleaningAndInspectionWorkflow,
			IAsFoundTestWorkflow asFoundTestWorkflow,
			IAsLeftTestWorkflow asLeftTestWorkflow,
			IServiceDataWorkflow serviceDataWorkflow,
			ICore core, IDsmService dsmService,
			IMediaManager mediaManager, IBalance balance)
			: base(recordService, activityFactory, cleaningAndInspectionWorkflow,
				asFoundTestWorkflow, asLeftTestWorkflow, serviceDataWorkflow, false)
		{
			DashBoard = new MaintenanceActivity(this, core, dsmService, mediaManager, balance);
		}

		protected override void UpdateIsNext()
		{
			foreach (var chapter in Chapters)
			{
				var lastCompleted = false;
				// As-left and after-adjustment chapters: each startable mandatory item that is
				// untested, ready or awaiting a retest is flagged as next.
				if (chapter.Name == Text.AsLeftTestWorkflowTitle ||
				    chapter.Name == Text.TestsAfterAdjustments)
				{
					foreach (var item in chapter.MandatoryItems)
					{
						if (CanStartItem(item) &&
						    (item.Result == ExecutorResult.NotTested || 
						     item.Result == ExecutorResult.Ready ||
						     item.Result == ExecutorResult.OkayRetest || 
						     item.Result == ExecutorResult.FailedRetest) &&
						    (chapter.Name == Text.TestsAfterAdjustments ||
						     chapter.Name == Text.AsLeftTestWorkflowTitle))
						{
							item.IsNext = true;
						}
						else
						{
							item.IsNext = false;
						}
					}
				}
				else if (chapter.Name == Text.CleaningAndInspectionWorkflowTitle ||
				         chapter.Name == Text.AsFoundTestWorkflowTitle)
				{
					foreach (var item in chapter.MandatoryItems)
					{
						if (CanFinish)
						{
							item.IsNext = false;
						}
						else if ((item.Result == ExecutorResult.Ready ||
						          item.Result == ExecutorResult.OkayRetest ||
						          item.Result == ExecutorResult.FailedRetest)
						         && CanStartItem(item))
						{
							item.IsNext = true;
						}
						else
						{
							item.IsNext = false;
						}
					}
				}
				else
				{
					// Every other chapter is scanned from its last item back, flagging only the
					// highest-index startable item. Because lastCompleted is reset per chapter,
					// each such chapter can have one next item.
					for (var itemIndex = chapter.Items.Count - 1; itemIndex >= 0; itemIndex--)
					{
						if (lastCompleted == false && CanStartItem(chapter.Items[itemIndex]))
						{
							chapter.Items[itemIndex].IsNext = true;
							lastCompleted = true;
						}
						else
						{
							chapter.Items[itemIndex].IsNext = false;
						}
					}
				}
			}
		}
	}
}
