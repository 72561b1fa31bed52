/*
 * Builds the SELDEVEX workflow chapters for tests with external weights, plus the adjustment
 * chapter that follows them. The test chapter lists sensitivity, two repeatability runs,
 * eccentricity and linearity. The adjustment chapter depends on the first qualifying failed test
 * in the finished test set. TestChapterFactoryWithInternalWeights fills in the sensitivity
 * adjustments with standard, internal service and internal user adjustment items.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Workflow
{
    using System.Linq;
    using PRIRONOR.Calralio.Balance.Test.Eccentricity;
    using PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Linearity.Differential;
    using PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Repeatability.External;
    using PRIRONOR.Calralio.Balance.OemBalances.SELDEVEX.Test.Sensitivity.External;
    using PRIRONOR.Calralio.Balance.Properties;
    using PRIRONOR.Calralio.Workflow;
    using PRIRONOR.Calralio.WorkflowBase.Workflow;

    /// <summary>
    /// Factory to create external test chapters.
    /// </summary>
    public abstract class TestChapterFactory : OemBalances.Workflow.TestChapterFactory
    {
        public TestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core) : base(activityFactory, builtInWeights, core)
        {
        }

        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            // Any chapter type other than Regular is a filtered list.
            var chapter = new Chapter
            {
                IsFilteredList = testChapterType != TestChapterType.Regular
            };

            // A certificate chapter starts with the certificate item, ahead of the tests.
            if (testChapterType == TestChapterType.Certificate)
            {
                chapter.AddItem(new CertificateWorkflowItem(chapter));
            }

            // The third argument is true for sensitivity in every chapter type, but for the other
            // tests only in a Regular chapter. The second repeatability entry differs from the
            // first only by its additional-test title.
            chapter.AddItem(this.GetWorkflowItem(typeof(ExternalSensitivityTestActivity), chapter, true));
            chapter.AddItem(this.GetWorkflowItem(typeof(ExternalRepeatabilityTestActivity), chapter, testChapterType == TestChapterType.Regular));
            chapter.AddItem(this.GetWorkflowItem(typeof(ExternalRepeatabilityTestActivity), chapter, testChapterType == TestChapterType.Regular, Text.AdditionalExternalRepeatabilityTestTitle));
            chapter.AddItem(this.GetWorkflowItem(typeof(ExternalEccentricityTestActivity), chapter, testChapterType == TestChapterType.Regular));
            chapter.AddItem(this.GetWorkflowItem(typeof(LinearityDifferentialTestActivity), chapter, testChapterType == TestChapterType.Regular));

            return chapter;
        }

        public override Chapter CreateAdjustmentChapter(System.Collections.Generic.IReadOnlyList<IWorkflowItem> testSet)
        {
            var chapter = new Chapter();
            chapter.Name = Text.Adjustments;

            var linearityFailed = false;

            // Matches by display name and keeps every failed item except eccentricity. Where keeps
            // testSet order, so First below is the earliest such failure.
            var failedTests =
                testSet.Where(
                    x => x.Result == ExecutorResult.Failed && (x.Name == GetActivityDisplayName(typeof(ExternalSensitivityTestActivity)) ||
                                                               x.Name != GetActivityDisplayName(typeof(ExternalEccentricityTestActivity)))).
                    ToList();

            // With no qualifying failure the chapter is returned named but empty.
            if (failedTests.Count == 0)
            {
                return chapter;
            }

            var firstFailedWorkflowItem = failedTests.First();

            // Only the first failure decides. Failures [Linearity, Sensitivity] give the linearity
            // adjustment plus the sensitivity adjustment list, [Sensitivity] gives the list alone,
            // and a first failure of repeatability adds nothing.
            if (firstFailedWorkflowItem.Name == GetActivityDisplayName(typeof(LinearityDifferentialTestActivity)))
            {
                linearityFailed = true;
                chapter.AddItem(this.GetLinearityAdjustmentWorkflowItem(chapter, true));
            }

            if (linearityFailed || firstFailedWorkflowItem.Name == GetActivityDisplayName(typeof(ExternalSensitivityTestActivity)))
            {
                foreach (var item in this.GetAdjustmentListForFailedExternalSensitivityTest(chapter))
                {
                    chapter.AddItem(item);
                }
            }

            return chapter;
        }

        /// <summary>
        /// Each adjustment helper forwards isMandatory to GetWorkflowItem along with the matching
        /// adjustment activity type.
        /// </summary>
        public override IWorkflowItem GetLinearityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(Adjustment.Linearity.LinearityAdjustmentActivity), chapter, isMandatory);
        }

        public override IWorkflowItem GetStandardAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(Adjustment.Standard.StandardAdjustmentActivity), chapter, isMandatory);
        }

        public override IWorkflowItem GetInternalUserSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity.InternalUserSensitivityAdjustmentActivity), chapter, isMandatory);
        }
    }

    /// <summary>
    /// Factory to create external test chapters.
    /// </summary>
    public class TestChapterFactoryWithInternalWeights : TestChapterFactory
    {
        public TestChapterFactoryWithInternalWeights(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core) : base(activityFactory, builtInWeights, core)
        {
        }

        /// <summary>
        /// All three adjustments are created with true as the mandatory flag, in the order
        /// standard, internal service, internal user.
        /// </summary>
        protected override System.Collections.Generic.List<IWorkflowItem> GetAdjustmentListForFailedExternalSensitivityTest(Chapter chapter)
        {
            return new System.Collections.Generic.List<IWorkflowItem>()
            {
                this.GetStandardAdjustmentWorkflowItem(chapter, true),
                this.GetInternalServiceSensitivityAdjustmentWorkflowItem(chapter, true),
                this.GetInternalUserSensitivityAdjustmentWorkflowItem(chapter, true)
            };
        }

        /// <summary>
        /// Service and user sensitivity adjustments both map to their internal-weight variants and
        /// are always mandatory.
        /// </summary>
        protected override IWorkflowItem GetServiceSensitivityAdjustmentWorkflowItem(Chapter chapter)
        {
            return GetInternalServiceSensitivityAdjustmentWorkflowItem(chapter, true);
        }

        protected override IWorkflowItem GetUserSensitivityAdjustmentWorkflowItem(Chapter chapter)
        {
            return GetInternalUserSensitivityAdjustmentWorkflowItem(chapter, true);
        }

    }
}
