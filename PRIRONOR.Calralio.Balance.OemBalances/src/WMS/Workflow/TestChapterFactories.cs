/*
 * Builds the WMS test and adjustment chapters on top of the shared OEM factory. The test chapter
 * holds external sensitivity, two repeatability runs, eccentricity and differential linearity
 * tests, with a certificate step first for RegularCustomSensitivity. The adjustment chapter is
 * chosen from the first failed test that is not eccentricity, and linearity failures use the
 * general linearity adjustment activity. TestChapterFactoryWithInternalWeights supplies
 * internal-weight sensitivity adjustments.
 */
using PRIRONOR.Calralio.Balance.OemBalances.TORDEVIO.Test.Eccentricity;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential;
using PRIRONOR.Calralio.Balance.Test.Repeatability.External;
using PRIRONOR.Calralio.Balance.Test.Sensitivity;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using PRIRONOR.Calralio.Workflow;
using System.Collections.Generic;
using System.Linq;

namespace PRIRONOR.Calralio.Balance.OemBalances.WMS.Workflow
{
    public abstract class TestChapterFactory : OemBalances.Workflow.TestChapterFactory
    {
        public TestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core) : base(activityFactory, builtInWeights, core)
        {
        }

        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            // IsFilteredList is false only for LwpSensitivity, and in that case the flag passed to
            // every later test is true.
            var chapter = new Chapter
            {
                IsFilteredList = (TestChapterType.LwpSensitivity == testChapterType) == false
            };
            if (testChapterType == TestChapterType.RegularCustomSensitivity)
            {
                chapter.AddItem(new CertificateWorkflowItem(chapter));
            }
            chapter.AddItem(GetWorkflowItem(typeof(ExternalSensitivityTestActivity), chapter));
            chapter.AddItem(GetWorkflowItem(typeof(ExternalRepeatabilityTestActivity), chapter,
                (testChapterType == TestChapterType.LwpSensitivity)));
            // Same activity type as the previous item, distinguished only by the additional-test
            // title.
            chapter.AddItem(GetWorkflowItem(typeof(ExternalRepeatabilityTestActivity), chapter,
                (testChapterType == TestChapterType.LwpSensitivity), Calralio.Balance.Properties.Text.AdditionalExternalRepeatabilityTestTitle));
            chapter.AddItem(GetWorkflowItem(typeof(ExternalEccentricityTestActivity), chapter,
                (testChapterType == TestChapterType.LwpSensitivity)));
            chapter.AddItem(GetWorkflowItem(typeof(LinearityDifferentialTestActivity), chapter,
                (testChapterType == TestChapterType.LwpSensitivity)));
            return chapter;
        }

        public override Chapter CreateAdjustmentChapter(IReadOnlyList<IWorkflowItem> testSet)
        {
            var chapter = new Chapter();
            chapter.Name = Calralio.Balance.Properties.Text.Adjustments;
            var isFirstTestSectionWithTolFailedWorkflowItemLinearity = false;
            // A failed eccentricity test is left out, so it never hides a later failed linearity
            // or sensitivity test.
            var failedTests = testSet.Where(x => x.Result == ExecutorResult.MeasureFail && (x.Name == GetActivityDisplayName(typeof(ExternalSensitivityTestActivity)) || x.Name != GetActivityDisplayName(typeof(ExternalEccentricityTestActivity)))).ToList();
            
            // No counted failures: the named chapter is returned with no items.
            if (failedTests.Count == 0)
            {
                return chapter;
            }
            // Only the first counted failure matters. Example: failures in repeatability and
            // linearity, in that order, give an empty chapter; a linearity failure alone gives the
            // general linearity adjustment and then the sensitivity list.
            var firstFailedTest = failedTests.First();
            if (firstFailedTest.Name == GetActivityDisplayName(typeof(LinearityDifferentialTestActivity)))
            {
                isFirstTestSectionWithTolFailedWorkflowItemLinearity = true;
                chapter.AddItem(GetLinearityAdjustmentWorkflowItem(chapter, true));
            }
            // The sensitivity adjustments follow a linearity adjustment as well as a failed
            // sensitivity test.
            if (isFirstTestSectionWithTolFailedWorkflowItemLinearity ||
                firstFailedTest.Name == GetActivityDisplayName(typeof(ExternalSensitivityTestActivity)))
            {
                foreach (var adjustmentWorkflowItem in GetAdjustmentListForFailedExternalSensitivityTest(chapter))
                {
                    chapter.AddItem(adjustmentWorkflowItem);
                }
            }
            return chapter;
        }

        public override IWorkflowItem GetLinearityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            // Unlike the WMF factory, linearity is adjusted here with the general linearity
            // adjustment activity.
            return GetWorkflowItem(typeof(Calralio.Balance.Adjustment.Linearity.General.GeneralLinearityAdjustmentActivity), chapter, isMandatory);
        }
    }

    /// <summary>
    /// Maps the hooks to internal-weight adjustments, each created as mandatory.
    /// </summary>
    public class TestChapterFactoryWithInternalWeights : TestChapterFactory
    {
        public TestChapterFactoryWithInternalWeights(IActivityFactory activityFactory, IBuiltInWeights builtInWeights,
            ICore core) : base(activityFactory, builtInWeights, core)
        {
        }

        protected override List<IWorkflowItem> GetAdjustmentListForFailedExternalSensitivityTest(
            Chapter chapter)
        {
            // Order of addition to the chapter: standard, internal service, internal user.
            return new List<IWorkflowItem>
            {
                GetStandardAdjustmentWorkflowItem(chapter,true),
                GetInternalServiceSensitivityAdjustmentWorkflowItem(chapter, true),
                GetInternalUserSensitivityAdjustmentWorkflowItem(chapter, true)
            };
        }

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
