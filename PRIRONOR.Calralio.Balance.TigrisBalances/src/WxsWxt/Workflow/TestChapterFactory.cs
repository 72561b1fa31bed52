/*
 * Builds the test chapter and the follow-up adjustment chapter for these balances.
 * CreateTestChapter lists the tests in a fixed order. CreateAdjustmentChapter matches executed
 * items to those tests by display name and starts a cascade of adjustments at the first failed
 * one, with each later stage added after the earlier ones.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Balance.Test.Eccentricity;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential;
using PRIRONOR.Calralio.Balance.Test.Repeatability.External;
using PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Adjustment.Eccentricity;
using PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Test.Sensitivity;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Workflow
{
    public class TestChapterFactory : TigrisBalances.Workflow.TestChapterFactory
    {
        public TestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core)
            :base(activityFactory,builtInWeights,core)
        {
        }

        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            var chapter = new Chapter();

            if (testChapterType == TestChapterType.Calibration)
            {
                chapter.AddItem(new CertificateWorkflowItem(chapter));
            }

            // The third argument is the mandatory flag: repeatability, eccentricity and linearity
            // are mandatory only in a repeatability-test chapter.
            chapter.AddItem(GetWorkflowItem(typeof(ExternalRepeatabilityTestActivity), chapter,
                testChapterType == TestChapterType.RepeatabilityTest));
            chapter.AddItem(GetWorkflowItem(typeof(ExternalEccentricityTestActivity), chapter,
                testChapterType == TestChapterType.RepeatabilityTest));
            chapter.AddItem(GetWorkflowItem(typeof(LinearityDifferentialTestActivity), chapter,
                testChapterType == TestChapterType.RepeatabilityTest));
            // Sensitivity is mandatory in every chapter type.
            chapter.AddItem(GetWorkflowItem(typeof(ExternalSensitivityTestActivity), chapter, true));

            return chapter;
        }

        public override Chapter CreateAdjustmentChapter(IReadOnlyList<IWorkflowItem> testSet)
        {
            var chapter = new Chapter();
            chapter.Name = Text.Adjustments;

            var inAdjustment = false;

            // Repeatability failures never trigger an adjustment and are dropped before the first
            // failure is chosen.
            var  failedTests = testSet.Where(x => x.Result == ExecutorResult.Failed && x.Name != GetActivityDisplayName(typeof(ExternalRepeatabilityTestActivity))).ToList();

            if (failedTests.Count == 0)
            {
                return chapter;
            }

            // Only the first failure in testSet order chooses the entry point: eccentricity gives
            // five items, linearity four and sensitivity three, and any other name leaves the
            // chapter without items.
            var firstFailedTest = failedTests.First();
            if (firstFailedTest.Name == GetActivityDisplayName(typeof(ExternalEccentricityTestActivity)))
            {
                inAdjustment = true;
                chapter.AddItem(GetEccentricityAdjustmentWorkflowItem(chapter, true));
            }

            // inAdjustment makes each stage fall through to the ones after it, so an eccentricity
            // failure also adds the linearity and sensitivity adjustments.
            if (inAdjustment || firstFailedTest.Name == GetActivityDisplayName(typeof(LinearityDifferentialTestActivity)))
            {
                inAdjustment = true;
                chapter.AddItem(GetLinearityAdjustmentWorkflowItem(chapter, true));
            }

            if (inAdjustment || firstFailedTest.Name == GetActivityDisplayName(typeof(ExternalSensitivityTestActivity)))
            {
                chapter.AddItem(GetStandardAdjustmentWorkflowItem(chapter,true));
                chapter.AddItem(GetInternalServiceSensitivityAdjustmentWorkflowItem(chapter, true));
                chapter.AddItem(GetInternalUserSensitivityAdjustmentWorkflowItem(chapter, true));
            }

            return chapter;
        }

        /// <summary>
        /// Uses this namespace's eccentricity adjustment activity and passes the mandatory flag
        /// through.
        /// </summary>
        public override IWorkflowItem GetEccentricityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(EccentricityAdjustmentActivity), chapter,isMandatory);
        }
    }
}
