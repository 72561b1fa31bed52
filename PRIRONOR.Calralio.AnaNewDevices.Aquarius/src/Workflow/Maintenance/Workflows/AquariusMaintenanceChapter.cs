/*
 * Maintenance chapter whose overall result is folded from its items by a fixed order of
 * precedence.
 */
using System.Linq;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
  public class AquariusMaintenanceChapter : Chapter
  {
    #region Properties

    /// <summary>
    ///   Return the result of the test if it has been performed.
    /// </summary>
    public override ExecutorResult Result
    {
      // Checks run in order Error, Aborted, Timeout, NotPerformed, so items Passed, Timeout and
      // Aborted give Aborted; with no items, all Passed, or only other values, Passed is returned.
      get
      {
        //Error
        if (Items.Any(item => item.Result == ExecutorResult.Error))
        {
          return ExecutorResult.Error;
        }

        //Aborted
        if (Items.Any(item => item.Result == ExecutorResult.Aborted))
        {
          return ExecutorResult.Aborted;
        }

        //Timeout
        if (Items.Any(item => item.Result == ExecutorResult.Timeout))
        {
          return ExecutorResult.Timeout;
        }

        //NotPerformed
        if (Items.Any(item => item.Result == ExecutorResult.NotPerformed))
        {
          return ExecutorResult.NotPerformed;
        }

        return ExecutorResult.Passed;
      }
    }

    #endregion
  }
}
