/*
 * Builds the PBK workflow chapters. The test chapter lists external sensitivity, two
 * repeatability, eccentricity and differential linearity tests. The adjustment chapter is chosen
 * by the first relevant unsuccessful test of a finished set. A failed differential linearity test
 * adds a mandatory linearity adjustment plus the sensitivity adjustments, a failed sensitivity
 * test adds only the sensitivity adjustments, and any other result leaves the chapter empty. The
 * sensitivity adjustments come from GetAdjustmentListForFailedExternalSensitivityTest, which the
 * internal-weights factory overrides.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Linearity;
using PRIRONOR.Calralio.Balance.Adjustment.Sensitivity.InternalUserSensitivity;
using PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment;
using PRIRONOR.Calralio.Balance.Test.Eccentricity;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential;
using PRIRONOR.Calralio.Balance.Test.Repeatability.External;
using PRIRONOR.Calralio.Balance.OemBalances.PBK.Test.Sensitivity.External;
using PRIRONOR.Calralio.Balance.OemBalances.Workflow;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Workflow
{
    public abstract class TestChapterFactory : OemBalances.Workflow.TestChapterFactory
    {
        public TestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core)
            : base(activityFactory, builtInWeights, core)
        {
        }

        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            // IsFilteredList is false only for an Internal chapter.
            var result = new Chapter
            {
                IsFilteredList = testChapterType != TestChapterType.Internal
            };

            // Only an Entry chapter starts with a certificate item.
            if (testChapterType == TestChapterType.Entry)
            {
                result.AddItem(new CertificateWorkflowItem(result));
            }

            // The third argument is the mandatory flag: sensitivity is always mandatory, while the
            // repeatability, eccentricity and linearity items are mandatory only in an Internal
            // chapter.
            result.AddItem(GetWorkflowItem(typeof(ExternalSensitivityTestActivity), result, true));

            result.AddItem(GetWorkflowItem(typeof(ExternalRepeatabilityTestActivity), result, testChapterType == TestChapterType.Internal));
            // The same activity type is added a second time, and this copy carries its own display
            // title.
            result.AddItem(GetWorkflowItem(typeof(ExternalRepeatabilityTestActivity), result, testChapterType == TestChapterType.Internal, Text.AdditionalExternalRepeatabilityTestTitle));
            result.AddItem(GetWorkflowItem(typeof(ExternalEccentricityTestActivity), result, testChapterType == TestChapterType.Internal));

            result.AddItem(GetWorkflowItem(typeof(LinearityDifferentialTestActivity), result, testChapterType == TestChapterType.Internal));

            return result;
        }

        public override Chapter CreateAdjustmentChapter(IReadOnlyList<IWorkflowItem> testSet)
        {
            var chapter = new Chapter();

            chapter.Name = Text.Adjustments;

            var linearityWasUnsuccessful = false;

            // An unsuccessful eccentricity test is left out, so it never hides a later
            // unsuccessful linearity or sensitivity test.
            var unsuccessfulTests = testSet.Where
            (
                x =>
                    x.Result == ExecutorResult.Unsuccessful &&
                    (
                        x.Name == GetActivityDisplayName(typeof(ExternalSensitivityTestActivity)) ||
                        x.Name != GetActivityDisplayName(typeof(ExternalEccentricityTestActivity))
                    )
            )
            .ToList();

            // there is no more adjustment needed and we can exit the method
            if (unsuccessfulTests.Count == 0)
            {
                return chapter;
            }

            // Only the first unsuccessful test decides the chapter. For example, a failed
            // repeatability test listed before a failed linearity test comes first, so the chapter
            // stays empty.
            var firstUnsuccessfulTest = unsuccessfulTests.First();

            // If the Linearity Test (Differential) fails, run the Linearity Adjustment
            // followed by the adjustments for a failed External Sensitivity Test.
            if (firstUnsuccessfulTest.Name == GetActivityDisplayName(typeof(LinearityDifferentialTestActivity)))
            {
                linearityWasUnsuccessful = true;
                chapter.AddItem(GetLinearityAdjustmentWorkflowItem(chapter, true));
            }

            // Also reached after a failed linearity test, so that chapter holds the linearity
            // adjustment first and then the sensitivity adjustments in list order.
            if (linearityWasUnsuccessful ||
                firstUnsuccessfulTest.Name == GetActivityDisplayName(typeof(ExternalSensitivityTestActivity)))
            {
                // the adjustments needed after a failed External Sensitivity Test
                // depend on the balance model

                foreach (var item in GetAdjustmentListForFailedExternalSensitivityTest(chapter))
                {
                    chapter.AddItem(item);
                }
            }

            return chapter;
        }

        public override IWorkflowItem GetLinearityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            // The LinearityAdjustmentActivity here is the one from the PBK Adjustment.Linearity
            // namespace imported above.
            return GetWorkflowItem(typeof(LinearityAdjustmentActivity), chapter, isMandatory);
        }

        public override IWorkflowItem GetStandardAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            // Each of these two wrappers maps one adjustment to its activity type and passes the
            // mandatory flag straight through.
            return GetWorkflowItem(typeof(StandardAdjustmentActivity), chapter, isMandatory);
        }

        public override IWorkflowItem GetInternalUserSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(InternalUserSensitivityAdjustmentActivity), chapter, isMandatory);
        }
    }
}
