/*
 * Runs the Mc as-found test workflow and replaces the base rule for which items are marked next.
 * Only the mandatory items of the first chapter are touched, and other items keep their markers.
 * Nothing happens when there are no chapters.
 */
using System.Linq;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow.AsFoundTest;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.Workflow.AsFoundTest.Mc
{
    public class McAsFoundTestExecutable : AsFoundTestBaseExecutable
    {
        public McAsFoundTestExecutable(
            IMcAsFoundTestWorkflow asFoundTestWorkflow,
            IRecordService recordService)
            : base(asFoundTestWorkflow, recordService)
        {
            DashBoard = new McAsFoundTestActivity(this);
        }
        protected override void UpdateIsNext()
        {
            if (Chapters.Count > 0)
            {
                foreach (var item in Chapters.First().MandatoryItems)
                {
                    // Once the workflow can finish, every mandatory item is cleared, so no item is
                    // suggested.
                    if (CanFinish)
                    {
                        item.IsNext = false;
                        continue;
                    }
                    // An item that is not performed, not started or aborted is marked only if the
                    // workflow lets it start; items with results such as Good or Bad are cleared.
                    if ((item.Result == ExecutorResult.NotPerformed ||
                        item.Result == ExecutorResult.NotStarted ||
                        item.Result == ExecutorResult.Aborted) && CanStartItem(item))
                    {
                        item.IsNext = true;
                        continue;
                    }

                    item.IsNext = false;
                }
            }
        }
    }
}
