/*
 * Runs the OEM as-left test with an AsLeftTestActivity dashboard and marks which workflow items
 * are offered as next.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Workflow.AsLeftTest;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.OemBalances.Workflow
{
	public class AsLeftTestExecutable : AsLeftTestBaseExecutable
	{
		public AsLeftTestExecutable(IAsLeftTestWorkflow asLeftTestWorkflow, IRecordService recordService,
			IMediaManager mediaManager, IBalance balance)
			: base(asLeftTestWorkflow, recordService)
		{
			DashBoard = new AsLeftTestActivity(this, mediaManager, balance);
		}

		protected override void UpdateIsNext()
		{
			foreach (var chapter in Chapters)
			{
				var isPreviousCompleted = false;

				// In the as-left and after-adjustment chapters, every startable mandatory item
				// that is untested, ready or awaiting a retest is flagged; optional items keep
				// their current flag.
				if (chapter.Name == Text.AsLeftTestWorkflowTitle ||
					chapter.Name == Text.TestsAfterAdjustments)
				{
					
					foreach (var item in chapter.MandatoryItems)
					{
						if (CanStartItem(item) &&
						    (item.Result == ExecutorResult.NotTested || item.Result == ExecutorResult.Ready ||
						     item.Result == ExecutorResult.OkayRetest || item.Result == ExecutorResult.FailedRetest) &&
						    (chapter.Name == Text.AsLeftTestWorkflowTitle ||
						     chapter.Name == Text.TestsAfterAdjustments))
						{
							item.IsNext = true;
						}
						else
						{
							item.IsNext = false;
						}
					}
				}

				if (chapter.Name == Text.Adjustments)
				{
					// Walks the adjustments from last to first, so only the highest-index
					// startable item is flagged. With items A, B, C where only A and B can start,
					// B alone is flagged. Chapters with other names are left unchanged.
					for (var itemIndex = chapter.Items.Count - 1; itemIndex >= 0; itemIndex--)
					{
						if (isPreviousCompleted == false && CanStartItem(chapter.Items[itemIndex]))
						{
							chapter.Items[itemIndex].IsNext = true;
							isPreviousCompleted = true;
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
