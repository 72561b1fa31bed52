using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Balance.MarcoPolo.Adjustment.Sensitivity.ExternalUserSensitivity;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Workflow
{

    /// <summary>
    /// Main class for building test procedure workflows.
    /// </summary>
    /// <seealso cref="TestChapterBaseFactory" />
    /// <seealso cref="TestChapterBaseFactory" />
    /// <seealso cref="ITestChapterFactory" />
    public class TestChapterFactory : TestChapterBaseFactory, ITestChapterFactory
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="TestChapterFactory"/> class.
        /// </summary>
        /// <param name="activityFactory">The activity factory.</param>
        /// <param name="builtInWeights">The built in weights.</param>
        /// <param name="core">The core.</param>
        public TestChapterFactory(
            IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core)
        : base(activityFactory, builtInWeights, core)
        {
        }

        /// <summary>
        /// Gets the workflow item for <see cref="ExternalUserSensitivityAdjustmentActivity"/>.
        /// </summary>
        /// <param name="chapter">The chapter for which the workflow item is to be created.</param>
        /// <param name="isMandatory">Indicate whether this workflow item is to be mandatory in this chapter</param>
        /// <returns>The workflow item for <see cref="ExternalUserSensitivityAdjustmentActivity"/>.</returns>
        public override IWorkflowItem GetExternalUserSensitivityAdjustmentWorkflowItem(
            Chapter chapter,
            bool isMandatory)
        {
            // Replaces the base item with this namespace's external user sensitivity activity. It
            // is built through the base GetWorkflowItem with the caller's chapter and mandatory
            // flag, so the item's placement and mandatory rule stay with the caller. This is the
            // chapter that InitializeAsync in the as-left workflow may exclude.
            return GetWorkflowItem(typeof(ExternalUserSensitivityAdjustmentActivity), chapter, isMandatory);
        }
    }
}
