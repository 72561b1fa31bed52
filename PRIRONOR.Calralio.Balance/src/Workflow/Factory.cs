/*
 * Builds workflow chapters from activity types. McTestChapterFactory assembles a certificate
 * chapter of test items and derives adjustment chapters either from the failed tests of a finished
 * test set or from the balance's recorded adjustment states. Both adjustment builders cascade
 * through one fixed order, so once an adjustment is chosen every later one is added too.
 * FakeActivityFactory creates simulated activities named after the requested type, all sharing the
 * record service given to the factory.
 */
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using System;
using System.Linq;

namespace PRIRONOR.Calralio.Balance.Workflow
{
    public class FakeActivityFactory : IActivityFactory
    {
        private readonly IRecordService _recordService;
        public FakeActivityFactory(IRecordService recordService)
        {
            _recordService = recordService;
        }

        /// <summary>
        /// Ignores everything about the type except its name, so any activity type becomes a
        /// FakeActivity with that name.
        /// </summary>
        public Activity.IActivity CreateActivity(Type type)
        {
            return new FakeActivity(type.Name, _recordService);
        }

        public string GetActivityDisplayName(Type type)
        {
            return type.Name;
        }
    }
    public class McTestChapterFactory : Balance.BaseClasses.Workflow.TestChapterBaseFactory, IMcTestChapterFactory
    {
        public McTestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core) : base(activityFactory, builtInWeights, core)
        {

        }

        public override Chapter CreateTestChapter(WorkflowBase.Workflow.TestChapterType testChapterType)
        {
            // The certificate item is added only for an initial full test, so other test chapters
            // hold only activity items.
            var adjustmentChapter = new CertificateChapter {
                IsFilteredList = true,
            };

            if (testChapterType == WorkflowBase.Workflow.TestChapterType.InitialFullTest)
            {
                adjustmentChapter.AddItem(new CertificateWorkflowItem(adjustmentChapter));
            }

            // The two external repeatability activities are each added twice, once with the extra
            // true argument and once without.
            adjustmentChapter.AddItem(GetWorkflowItem(typeof(Test.Repeatability.ABA.External.ExternalRepeatabilityAbaTestActivity), adjustmentChapter, true));
            adjustmentChapter.AddItem(GetWorkflowItem(typeof(Test.Repeatability.ABA.ExternalCombined.ExternalRepeatabilityCombinedTestActivity), adjustmentChapter, true));
            adjustmentChapter.AddItem(GetWorkflowItem(typeof(Test.Repeatability.ABA.External.ExternalRepeatabilityAbaTestActivity), adjustmentChapter));
            adjustmentChapter.AddItem(GetWorkflowItem(typeof(Test.Repeatability.ABA.ExternalCombined.ExternalRepeatabilityCombinedTestActivity), adjustmentChapter));
            adjustmentChapter.AddItem(GetWorkflowItem(typeof(Test.Repeatability.ABA.Internal.InternalRepeatabilityAbaTestActivity), adjustmentChapter));
            adjustmentChapter.AddItem(GetWorkflowItem(typeof(Test.Eccentricity.MC.McEccentricityTestActivity), adjustmentChapter));
            adjustmentChapter.AddItem(GetWorkflowItem(typeof(Test.Linearity.Differential.MC.McLinearityDifferentialTestActivity), adjustmentChapter));
            adjustmentChapter.AddItem(GetWorkflowItem(typeof(Test.Sensitivity.MC.McSensitivityTestActivity), adjustmentChapter));
       
            return adjustmentChapter;
        }

        /// <summary>
        /// The chapter stays empty when no test failed or when only the repeatability tests failed,
        /// since those never lead to an adjustment.
        /// </summary>
        public override Chapter CreateAdjustmentChapter(System.Collections.Generic.IReadOnlyList<IWorkflowItem> testSet)
        {
            var chapter = new Chapter { Name = Properties.Text.Adjustments };
            bool adjustmentAdded = false;
            // Repeatability tests are matched by display name, so they are excluded even when they
            // are the only failures.
            var failedTests = testSet.Where(x => x.Result == ExecutorResult.Fail &&
                                                 x.Name != GetActivityDisplayName(typeof(Test.Repeatability.ABA.External.ExternalRepeatabilityAbaTestActivity)) &&
                                                 x.Name != GetActivityDisplayName(typeof(Test.Repeatability.ABA.ExternalCombined.ExternalRepeatabilityCombinedTestActivity)) &&
                                                 x.Name != GetActivityDisplayName(typeof(Test.Repeatability.ABA.Internal.InternalRepeatabilityAbaTestActivity))).ToList();

            if (failedTests.Count == 0)
                return chapter;

            // Only the first failed test in testSet order picks where the cascade starts; later
            // failures add nothing.
            var firstFailedTest = failedTests.First();

            // Example: eccentricity fails first, giving eccentricity, linearity, standard,
            // internal service and internal user adjustments in that order; a failed first
            // sensitivity test gives only the last three.
            if (firstFailedTest.Name == GetActivityDisplayName(typeof(Test.Eccentricity.MC.McEccentricityTestActivity)))
            {
                chapter.AddItem(GetEccentricityAdjustmentWorkflowItem(chapter, true));
                adjustmentAdded = true;
            }

            // adjustmentAdded carries an earlier choice forward, so each later step is added once
            // an earlier one was.
            if (adjustmentAdded || firstFailedTest.Name == GetActivityDisplayName(typeof(Test.Linearity.Differential.MC.McLinearityDifferentialTestActivity)))
            {
                chapter.AddItem(GetLinearityAdjustmentWorkflowItem(chapter, true));
                adjustmentAdded = true;
            }

            if (adjustmentAdded || firstFailedTest.Name == GetActivityDisplayName(typeof(Test.Sensitivity.MC.McSensitivityTestActivity)))
            {
                chapter.AddItem(GetStandardAdjustmentWorkflowItem(chapter, true));
                adjustmentAdded = true;
            }

            // Internal service and user sensitivity adjustments end every non-empty chapter; a
            // first failure matching none of the three tests leaves the chapter empty.
            if (adjustmentAdded)
            {
                chapter.AddItem(GetInternalServiceSensitivityAdjustmentWorkflowItem(chapter, true));
                chapter.AddItem(GetInternalUserSensitivityAdjustmentWorkflowItem(chapter, true));

            }

            return chapter;
        }

        /// <summary>
        /// chapter.Items.Any() acts as the cascade flag: once one state is NotAdjusted, all later
        /// adjustments are added. Example: only StandardCalibration NotAdjusted gives standard,
        /// internal service and internal user adjustments.
        /// </summary>
        public override Chapter CreateAdjustmentChapter(IAdjustmentInfo adjustmentInfo)
        {
            var chapter = new Chapter { Name = Properties.Text.Adjustments };

            if (adjustmentInfo.ProductionLinearization == AdjustmentState.NotAdjusted)
                chapter.AddItem(GetLinearityAdjustmentWorkflowItem(chapter, true));

            if (chapter.Items.Any()  || adjustmentInfo.StandardCalibration == AdjustmentState.NotAdjusted)
                chapter.AddItem(GetStandardAdjustmentWorkflowItem(chapter, true));

            if (chapter.Items.Any()  || adjustmentInfo.ProductionCalibration == AdjustmentState.NotAdjusted)
                chapter.AddItem(GetInternalServiceSensitivityAdjustmentWorkflowItem(chapter, true));

            if (chapter.Items.Any()  || adjustmentInfo.UserCalibration == AdjustmentState.NotAdjusted)
                chapter.AddItem(GetInternalUserSensitivityAdjustmentWorkflowItem(chapter, true));

            return chapter;
        }
    }

    /// <summary>
    /// Adds nothing to the base factory; all chapter building comes from TestChapterBaseFactory.
    /// </summary>
    public class TestChapterFactory : Balance.BaseClasses.Workflow.TestChapterBaseFactory, ITestChapterFactory
    {
        public TestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core) : base(activityFactory, builtInWeights, core)
        {

        }

    }

}
