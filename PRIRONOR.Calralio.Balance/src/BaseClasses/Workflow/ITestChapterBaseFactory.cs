using System.Collections.Generic;

using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Workflow
{

    /// <summary>
    /// A concrete balance chapter factory extends this interface is charge of creating specific balance chapter
    /// </summary> 
    public interface ITestChapterBaseFactory : IWorkflowTestChapterBaseFactory
    {
        /// <summary>
        /// Creates the Adjustment chapter after a test violation based on the given list of workflow items
        /// </summary>
        /// <param name="testSet">Workflow item list</param>
        Chapter CreateAdjustmentChapter(IReadOnlyList<IWorkflowItem> testSet);

        /// <summary>
        /// Creates the Adjustment chapter based on the given adjustment meta information 
        /// </summary>
        /// <param name="adjustmentInfo">Adjustment meta info</param>
        Chapter CreateAdjustmentChapter(IAdjustmentInfo adjustmentInfo);
    }
}
