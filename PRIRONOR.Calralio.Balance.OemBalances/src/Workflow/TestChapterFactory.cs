/*
 * Builds test and adjustment chapters for OEM balances and leaves the sensitivity adjustment items
 * to derived factories. Test chapters list the external sensitivity test, two repeatability runs,
 * eccentricity and differential linearity. Adjustment chapters come either from the results of a
 * finished test set or from the adjustment state the balance reports. Both paths place linearity
 * adjustment before the sensitivity steps that follow it.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.Adjustment.Linearity;
using PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Sensitivity.ExternalService;
using PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Sensitivity.ExternalUser;
using ExternalEccentricityJalratoTestActivity = PRIRONOR.Calralio.Balance.Test.Eccentricity.ExternalEccentricityTestActivity;
using LinearityDifferentialJalratoTestActivity = PRIRONOR.Calralio.Balance.Test.Linearity.Differential.LinearityDifferentialTestActivity;
using ExternalRepeatabilityJalratoTestActivity = PRIRONOR.Calralio.Balance.Test.Repeatability.External.ExternalRepeatabilityTestActivity;
using ExternalSensitivityJalratoTestActivity = PRIRONOR.Calralio.Balance.Test.Sensitivity.ExternalSensitivityTestActivity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.Balance.OemBalances.Workflow
{
    public abstract class TestChapterFactory : TestChapterBaseFactory, ITestChapterFactory
    {
        #region Public methods

        #region Adjustment

        public TestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core) :
            base(activityFactory, builtInWeights, core)
        {
        }


        /// <summary>
        /// Only the adjustment type makes the repeatability, eccentricity and linearity tests
        /// mandatory and leaves the list unfiltered. The sensitivity test is mandatory for every
        /// type, and the default type starts with a certificate item.
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            bool mandatory = testChapterType == TestChapterType.Adjustment;

            var testChapter = new Chapter
            {
                IsFilteredList = testChapterType != TestChapterType.Adjustment
            };

            if (testChapterType == TestChapterType.Default)
            {
                testChapter.AddItem(new CertificateWorkflowItem(testChapter));
            }

            testChapter.AddItem(GetWorkflowItem(typeof (ExternalSensitivityJalratoTestActivity), testChapter, true));
            testChapter.AddItem(GetWorkflowItem(typeof (ExternalRepeatabilityJalratoTestActivity), testChapter,
                mandatory));
            // The second repeatability item reuses the same activity under the additional-test
            // title, so the two runs appear as separate items.
            testChapter.AddItem(GetWorkflowItem(typeof (ExternalRepeatabilityJalratoTestActivity), testChapter, mandatory,
                Text.AdditionalExternalRepeatabilityTestTitle));
            testChapter.AddItem(GetWorkflowItem(typeof (ExternalEccentricityJalratoTestActivity), testChapter, mandatory));
            testChapter.AddItem(GetWorkflowItem(typeof (LinearityDifferentialJalratoTestActivity), testChapter, mandatory));

            return testChapter;
        }


        public override Chapter CreateAdjustmentChapter(IReadOnlyList<IWorkflowItem> testSet)
        {
            var chapter = new Chapter {Name = Text.Adjustments};

            bool addDependentItems = false;

            // Because of the OR, this keeps every failed item except the eccentricity test, in
            // test-set order.
            List<IWorkflowItem> failedTests = testSet.Where(x =>
                x.Result == ExecutorResult.Failed
                && (x.Name == GetActivityDisplayName(typeof(ExternalSensitivityJalratoTestActivity))
                    || x.Name != GetActivityDisplayName(typeof(ExternalEccentricityJalratoTestActivity)))).ToList();

            if (failedTests.Count == 0)
            {
                return chapter;
            }

            // Only the first failed test decides the chapter. A failed linearity test adds
            // linearity adjustment and then the sensitivity adjustments. A failed sensitivity test
            // adds only the sensitivity adjustments. A first failure in repeatability leaves the
            // chapter empty.
            IWorkflowItem firstFailedTest = failedTests.First();

            if (firstFailedTest.Name == GetActivityDisplayName(typeof(LinearityDifferentialJalratoTestActivity)))
            {
                addDependentItems = true;
                chapter.AddItem(GetLinearityAdjustmentWorkflowItem(chapter, true));
            }

            if (addDependentItems
                || firstFailedTest.Name == GetActivityDisplayName(typeof(ExternalSensitivityJalratoTestActivity)))
            {
                foreach (IWorkflowItem item in GetAdjustmentListForFailedExternalSensitivityTest(chapter))
                {
                    chapter.AddItem(item);
                }
            }

            return chapter;
        }


        /// <summary>
        /// Works down the adjustment levels like a cascade: once any step is added, every later
        /// step is added too, whatever its own state. For example, ProductionLinearization All
        /// yields linearity, standard when available, service and user sensitivity. UserCalibration
        /// All on its own yields user sensitivity only.
        /// </summary>
        public override Chapter CreateAdjustmentChapter(IAdjustmentInfo adjustmentInfo)
        {
            var chapter = new Chapter {Name = Text.Adjustments};

            if (adjustmentInfo.ProductionLinearization == AdjustmentState.All)
            {
                chapter.AddItem(GetLinearityAdjustmentWorkflowItem(chapter, true));
            }

            if (chapter.Items.Any() || adjustmentInfo.StandardCalibration == AdjustmentState.All)
            {
                IWorkflowItem item = GetStandardAdjustmentWorkflowItem(chapter, true);
                // A derived factory may return null for the standard step, and that step is then
                // skipped. If StandardCalibration was the only trigger, the chapter stays empty
                // for the later checks.
                if (item != null)
                {
                    chapter.AddItem(item);
                }
            }

            if (chapter.Items.Any() || adjustmentInfo.ProductionCalibration == AdjustmentState.All)
            {
                chapter.AddItem(GetServiceSensitivityAdjustmentWorkflowItem(chapter));
            }

            if (chapter.Items.Any() || adjustmentInfo.UserCalibration == AdjustmentState.All)
            {
                chapter.AddItem(GetUserSensitivityAdjustmentWorkflowItem(chapter));
            }
            return chapter;
        }


        public override IWorkflowItem GetLinearityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(LinearityAdjustmentActivity), chapter, isMandatory);
        }


        #endregion

        #endregion


        #region Abstract methods

        /// <summary>
        /// Derived factories supply these items according to whether the balance uses internal or
        /// external weights.
        /// </summary>
        protected abstract List<IWorkflowItem> GetAdjustmentListForFailedExternalSensitivityTest(Chapter chapter);
        protected abstract IWorkflowItem GetServiceSensitivityAdjustmentWorkflowItem(Chapter chapter);
        protected abstract IWorkflowItem GetUserSensitivityAdjustmentWorkflowItem(Chapter chapter);

        #endregion
    }
}
