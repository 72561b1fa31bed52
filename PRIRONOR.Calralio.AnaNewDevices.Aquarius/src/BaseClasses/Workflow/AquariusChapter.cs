/*
 * Works out a chapter's overall result from its items' results. An Error on any item always wins.
 * Failures or cancellations of optional items are ignored when at least one mandatory item got
 * Success, Warning or Skipped.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow
{
    using System.Linq;
    using PRIRONOR.Calralio.Workflow;

    public class AquariusChapter : Chapter
    {
        public override ExecutorResult Result
        {
            get
            {
                // With no item at Fail, Error or Cancelled the chapter succeeds. An empty chapter
                // also lands here, because All is true on an empty sequence.
                if (Items.All(item => item.Result != ExecutorResult.Fail &&
                                        item.Result != ExecutorResult.Error &&
                                        item.Result != ExecutorResult.Cancelled))
                {
                    return ExecutorResult.Success;
                }
                if (Items.Any(item => item.Result == ExecutorResult.Error))
                {
                    return ExecutorResult.Error;
                }
                // True when no mandatory item reached Success, Warning or Skipped, which includes
                // a chapter with no mandatory items; Fail then takes precedence over Cancelled.
                if (Items.Where(item => item.IsMandatory).All(item => item.Result != ExecutorResult.Success
                                                                        && item.Result != ExecutorResult.Warning
                                                                        && item.Result != ExecutorResult.Skipped))
                {
                    if (Items.Any(item => item.Result == ExecutorResult.Fail))
                    {
                        return ExecutorResult.Fail;
                    }

                    if (Items.Any(item => item.Result == ExecutorResult.Cancelled))
                    {
                        return ExecutorResult.Cancelled;
                    }
                }
                if (Items.All(item => !item.IsMandatory))
                {
                    if (Items.Any(item => item.Result == ExecutorResult.Fail))
                    {
                        return ExecutorResult.Fail;
                    }

                    if (Items.Any(item => item.Result == ExecutorResult.Cancelled))
                    {
                        return ExecutorResult.Cancelled;
                    }
                }

                // Reached only when some mandatory item got Success, Warning or Skipped, so for
                // example a mandatory Success plus an optional Fail gives Success.
                return ExecutorResult.Success;
            }
        }
    }
}
