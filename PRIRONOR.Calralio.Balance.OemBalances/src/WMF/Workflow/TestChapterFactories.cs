/*
 * Builds the test and adjustment chapters for the WMF balances. CreateTestChapter lays out a fixed
 * sequence of external tests, optionally preceded by a certificate step. The two
 * CreateAdjustmentChapter overloads then derive the adjustments to run, either from the first
 * failed test of a finished test set or from the failed states in an IAdjustmentInfo. Which
 * sensitivity adjustments are used is left to subclasses through three abstract hooks, and
 * TestChapterFactoryWithInternalWeights fills them with the internal-weight variants.
 */
using ExternalEccentricityJalratoTestActivity = PRIRONOR.Calralio.Balance.Test.Eccentricity.ExternalEccentricityTestActivity;
using LinearityDifferentialJalratoTestActivity = PRIRONOR.Calralio.Balance.Test.Linearity.Differential.LinearityDifferentialTestActivity;
using ExternalRepeatabilityJalratoTestActivity = PRIRONOR.Calralio.Balance.Test.Repeatability.External.ExternalRepeatabilityTestActivity;
using ExternalSensitivityJalratoTestActivity = PRIRONOR.Calralio.Balance.Test.Sensitivity.ExternalSensitivityTestActivity;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using PRIRONOR.Calralio.Workflow;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.Workflow;
using IAdjustmentInfo = PRIRONOR.Calralio.Balance.IAdjustmentInfo;

namespace PRIRONOR.Calralio.Balance.OemBalances.WMF.Workflow
{
    /// <summary>
    /// WMF factory: same test order as WMS, but using the JALRATO activities and the plain linearity
    /// adjustment.
    /// </summary>
    public abstract class TestChapterFactory : TestChapterBaseFactory, ITestChapterFactory
    {
        public TestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core) : base(activityFactory, builtInWeights, core)
        {
        }

        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            // Only the LwpSensitivity chapter is unfiltered; every other chapter type sets
            // IsFilteredList.
            var chapter = new Chapter
            {
                IsFilteredList = (TestChapterType.LwpSensitivity == testChapterType) == false
            };
            // The certificate step is added only for RegularCustomSensitivity, and then it comes
            // before all tests.
            if (testChapterType == TestChapterType.RegularCustomSensitivity)
            {
                chapter.AddItem(new CertificateWorkflowItem(chapter));
            }
            // Sensitivity is added without a flag, while the later tests get one that is true only
            // for LwpSensitivity, passed in the position where GetLinearityAdjustmentWorkflowItem
            // passes isMandatory.
            chapter.AddItem(GetWorkflowItem(typeof(ExternalSensitivityJalratoTestActivity), chapter));
            chapter.AddItem(GetWorkflowItem(typeof(ExternalRepeatabilityJalratoTestActivity), chapter,
                (testChapterType == TestChapterType.LwpSensitivity)));
            // Second repeatability test of the same activity type, told apart by its separate
            // title.
            chapter.AddItem(GetWorkflowItem(typeof(ExternalRepeatabilityJalratoTestActivity), chapter,
                (testChapterType == TestChapterType.LwpSensitivity), Calralio.Balance.Properties.Text.AdditionalExternalRepeatabilityTestTitle));
            chapter.AddItem(GetWorkflowItem(typeof(ExternalEccentricityJalratoTestActivity), chapter,
                (testChapterType == TestChapterType.LwpSensitivity)));
            chapter.AddItem(GetWorkflowItem(typeof(LinearityDifferentialJalratoTestActivity), chapter,
                (testChapterType == TestChapterType.LwpSensitivity)));
            return chapter;
        }

        public override Chapter CreateAdjustmentChapter(IReadOnlyList<IWorkflowItem> testSet)
        {
            var chapter = new Chapter();
            chapter.Name = Calralio.Balance.Properties.Text.Adjustments;
            var isFirstTestSectionWithTolFailedWorkflowItemLinearity = false;
            // A failed eccentricity test is left out; any other MeasureFail item counts.
            var failedTests = testSet.Where(x => x.Result == ExecutorResult.MeasureFail && (x.Name == GetActivityDisplayName(typeof(ExternalSensitivityJalratoTestActivity)) || x.Name != GetActivityDisplayName(typeof(ExternalEccentricityJalratoTestActivity)))).ToList();
            // With no counted failures the chapter is returned named but empty.
            if (failedTests.Count == 0)
            {
                return chapter;
            }
            // Only the first counted failure decides the content; if the test set keeps the order
            // of CreateTestChapter, a failed repeatability test that comes first yields an empty
            // chapter even when linearity also failed.
            var firstFailedTest = failedTests.First();
            // A failed linearity test gives a mandatory linearity adjustment followed by the full
            // sensitivity adjustment list; a failed sensitivity test gives only the list.
            if (firstFailedTest.Name == GetActivityDisplayName(typeof(LinearityDifferentialJalratoTestActivity)))
            {
                isFirstTestSectionWithTolFailedWorkflowItemLinearity = true;
                chapter.AddItem(GetLinearityAdjustmentWorkflowItem(chapter, true));
            }
            if (isFirstTestSectionWithTolFailedWorkflowItemLinearity ||
                firstFailedTest.Name == GetActivityDisplayName(typeof(ExternalSensitivityJalratoTestActivity)))
            {
                foreach (var adjustmentWorkflowItem in GetAdjustmentListForFailedExternalSensitivityTest(chapter))
                {
                    chapter.AddItem(adjustmentWorkflowItem);
                }
            }
            return chapter;
        }

        public override Chapter CreateAdjustmentChapter(IAdjustmentInfo adjustmentInfo)
        {
            var chapter = new Chapter();
            chapter.Name = Calralio.Balance.Properties.Text.Adjustments;
            // Steps cascade: once any item is in the chapter, every later condition holds, so a
            // failure at one level also adds all adjustments after it.
            if (adjustmentInfo.ProductionLinearization == AdjustmentState.MeasureFail)
            {
                chapter.AddItem(GetLinearityAdjustmentWorkflowItem(chapter, true));
            }
            // Example: only StandardCalibration failed gives standard, service and user
            // adjustments; only UserCalibration failed gives just the user adjustment. If the
            // standard item comes back null and no linearity item was added, the cascade stops
            // here and service is added only on its own failed state.
            if (chapter.Items.Any() || adjustmentInfo.StandardCalibration == AdjustmentState.MeasureFail)
            {
                var adjustmentWorkflowItem = GetStandardAdjustmentWorkflowItem(chapter, true);
                if (adjustmentWorkflowItem != null)
                {
                    chapter.AddItem(adjustmentWorkflowItem);
                }
            }
            if (chapter.Items.Any() || adjustmentInfo.ProductionCalibration == AdjustmentState.MeasureFail)
            {
                chapter.AddItem(GetServiceSensitivityAdjustmentWorkflowItem(chapter));
            }
            if (chapter.Items.Any() || adjustmentInfo.UserCalibration == AdjustmentState.MeasureFail)
            {
                chapter.AddItem(GetUserSensitivityAdjustmentWorkflowItem(chapter));
            }
            return chapter;
        }

        /// <summary>
        /// WMF uses the plain linearity adjustment activity; the flag becomes the item's mandatory
        /// setting.
        /// </summary>
        public override IWorkflowItem GetLinearityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(Calralio.Balance.Adjustment.Linearity.LinearityAdjustmentActivity), chapter, isMandatory);
        }

        /// <summary>
        /// Returns the items added after a failed sensitivity or linearity test; the chapter adds
        /// them in list order.
        /// </summary>
        protected abstract List<IWorkflowItem> GetAdjustmentListForFailedExternalSensitivityTest(
            Chapter chapter);

        /// <summary>
        /// Hooks used by the IAdjustmentInfo overload for the service-calibration and
        /// user-calibration steps; each result is added to the chapter as returned.
        /// </summary>
        protected abstract IWorkflowItem GetServiceSensitivityAdjustmentWorkflowItem(Chapter chapter);

        protected abstract IWorkflowItem GetUserSensitivityAdjustmentWorkflowItem(Chapter chapter);
    }

    /// <summary>
    /// Fills every hook with internal-weight adjustments, all marked mandatory.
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
            // Standard adjustment first, then internal service, then internal user sensitivity
            // adjustments; the chapter adds them in this order.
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
