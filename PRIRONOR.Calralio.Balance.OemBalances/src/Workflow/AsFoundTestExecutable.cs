/*
 * Runs the OEM as-found test with an AsFoundTestActivity dashboard and decides which mandatory
 * items of its first chapter are flagged as next.
 */
using System.Linq;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Balance.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.OemBalances.Workflow
{
	public class AsFoundTestExecutable : AsFoundTestBaseExecutable
	{

		public AsFoundTestExecutable(IAsFoundTestWorkflow asFoundTestWorkflow, IRecordService recordService)
			:base(asFoundTestWorkflow, recordService)
		{
			DashBoard = new AsFoundTestActivity(this);
		}
		
		protected override void UpdateIsNext()
		{
			if (Chapters.Count > 0)
			{
				// Only the first chapter is considered. Once CanFinish is true every item is
				// cleared; otherwise each startable item in Ready or a retest state is flagged, so
				// several items may be next at once.
				foreach (var item in Chapters.First().MandatoryItems)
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
		}
	}
}
