/*
 * Builds the workflow chapters for the MC balance variant: one chapter with the tests to run, and
 * an adjustment chapter derived either from failed test results or from forced adjustment flags.
 * Both adjustment builders work as a cascade over a fixed sequence of adjustments. Once one
 * adjustment is added, every later one in the sequence is added as well. Most items come from
 * GetWorkflowItem on the base factory, keyed by activity type. The two protected virtual hooks let
 * a subclass swap the internal repeatability and sensitivity activities.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.Test.Eccentricity.MC;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential.MC;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.External;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.ExternalCombined;
using PRIRONOR.Calralio.Balance.Test.Sensitivity.MC;
using PRIRONOR.Calralio.Balance.TigrisBalances.Test.Repeatability.ABA.Internal.AxBase;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Workflow;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Workflow
{
    public class McTestChapterFactory : TigrisTestChapterFactory, IMcTestChapterFactory
    {
        public McTestChapterFactory(IActivityFactory activityFactory,
                                    IBuiltInWeights builtInWeights,
                                    ICore core)
            : base(activityFactory, builtInWeights, core)
        {
        }

        public override Chapter CreateTestChapter(WorkflowBase.Workflow.TestChapterType testChapterType)
        {
            // The certificate item is added only for the Mandatory chapter type, so it always sits
            // ahead of the tests when present.
            var testChapter = new CertificateChapter { IsFilteredList = true };

            if (testChapterType == WorkflowBase.Workflow.TestChapterType.Mandatory)
            {
                testChapter.AddItem(new CertificateWorkflowItem(testChapter));
            }

            // Each external repeatability activity is added twice, first with the mandatory flag
            // set and then again without it; all later tests are optional.
            testChapter.AddItem(GetWorkflowItem(typeof(ExternalRepeatabilityAbaTestActivity), testChapter, true, null));
            testChapter.AddItem(GetWorkflowItem(typeof(ExternalRepeatabilityCombinedTestActivity), testChapter, true, null));
            testChapter.AddItem(GetWorkflowItem(typeof(ExternalRepeatabilityAbaTestActivity), testChapter, false, null));
            testChapter.AddItem(GetWorkflowItem(typeof(ExternalRepeatabilityCombinedTestActivity), testChapter, false, null));
            testChapter.AddItem(GetRepeatabilityABAInternalTestWorkflowItem(testChapter, false));
            testChapter.AddItem(GetWorkflowItem(typeof(McEccentricityTestActivity), testChapter, false, null));
            testChapter.AddItem(GetWorkflowItem(typeof(McLinearityDifferentialTestActivity), testChapter, false, null));
            testChapter.AddItem(GetMcSensitivityTestWorkflowItem(testChapter, false));

            return testChapter;
        }

        public override Chapter CreateAdjustmentChapter(IReadOnlyList<IWorkflowItem> testSet)
        {
            var adjustmentChapter = new Chapter { Name = Text.Adjustments };

            const bool isMandatory = true;
            var adjustmentNeeded = false;
            // Repeatability failures are excluded because no adjustment in the cascade addresses
            // them; a failed test is matched by its display name, so it must equal the name
            // GetActivityDisplayName produces.
            var notPassedTestSet = testSet.Where(x => x.Result == ExecutorResult.Fail
                                                      && x.Name != GetActivityDisplayName(typeof(ExternalRepeatabilityAbaTestActivity))
                                                      && x.Name != GetActivityDisplayName(typeof(ExternalRepeatabilityCombinedTestActivity))
                                                      && x.Name != GetActivityDisplayName(typeof(InternalRepeatabilityAbaTestActivity))).ToList();
            // No relevant failure means the Adjustments chapter is returned with no items.
            if (notPassedTestSet.Count == 0)
            {
                return adjustmentChapter;
            }

            // Only the earliest failure in testSet order decides where the cascade starts; later
            // failures are ignored.
            var firstFailedTest = notPassedTestSet.First();

            // Eccentricity fails first: eccentricity, linearity, standard, internal service and
            // internal user adjustments are all added (five items). Linearity fails first: four
            // items, starting at linearity. Sensitivity fails first: three items, starting at
            // standard.
            if (firstFailedTest.Name == GetActivityDisplayName(typeof(McEccentricityTestActivity)))
            {
                adjustmentChapter.AddItem(GetEccentricityAdjustmentWorkflowItem(adjustmentChapter, isMandatory));
                adjustmentNeeded = true;
            }

            // A first failure whose name matches none of the three checks leaves adjustmentNeeded
            // false, so the chapter stays empty.
            if (adjustmentNeeded || firstFailedTest.Name == GetActivityDisplayName(typeof(McLinearityDifferentialTestActivity)))
            {
                adjustmentChapter.AddItem(GetLinearityAdjustmentWorkflowItem(adjustmentChapter, isMandatory));
                adjustmentNeeded = true;
            }

            // Comparing through the virtual name property keeps this check in step with a subclass
            // that replaces the sensitivity activity by overriding both
            // GetMcSensitivityTestWorkflowItem and this property.
            if (adjustmentNeeded || firstFailedTest.Name == GetMcSensitivityTestDisplayName)
            {
                adjustmentChapter.AddItem(GetStandardAdjustmentWorkflowItem(adjustmentChapter, isMandatory));
                adjustmentNeeded = true;
            }

            if (adjustmentNeeded)
            {
                adjustmentChapter.AddItem(GetInternalServiceSensitivityAdjustmentWorkflowItem(adjustmentChapter, isMandatory));
                adjustmentChapter.AddItem(GetInternalUserSensitivityAdjustmentWorkflowItem(adjustmentChapter, isMandatory));
            }

            return adjustmentChapter;
        }

        public override Chapter CreateAdjustmentChapter(IAdjustmentInfo adjustmentInfo)
        {
            // Items.Any() carries the cascade here: any Forced step also adds every later step.
            // For example, ProductionCalibration Forced alone yields internal service and internal
            // user adjustments, while ProductionLinearization Forced yields all four.
            var adjustmentChapter = new Chapter { Name = Text.Adjustments };
            if (adjustmentInfo.ProductionLinearization == AdjustmentState.Forced)
            {
                adjustmentChapter.AddItem(GetLinearityAdjustmentWorkflowItem(adjustmentChapter, true));
            }

            if (adjustmentChapter.Items.Any() || adjustmentInfo.StandardCalibration == AdjustmentState.Forced)
            {
                adjustmentChapter.AddItem(GetStandardAdjustmentWorkflowItem(adjustmentChapter, true));
            }

            if (adjustmentChapter.Items.Any() || adjustmentInfo.ProductionCalibration == AdjustmentState.Forced)
            {
                adjustmentChapter.AddItem(GetInternalServiceSensitivityAdjustmentWorkflowItem(adjustmentChapter, true));
            }

            if (adjustmentChapter.Items.Any() || adjustmentInfo.UserCalibration == AdjustmentState.Forced)
            {
                adjustmentChapter.AddItem(GetInternalUserSensitivityAdjustmentWorkflowItem(adjustmentChapter, true));
            }

            return adjustmentChapter;
        }

        /// <summary>
        /// Kept virtual so a subclass can supply a different internal repeatability item;
        /// CreateTestChapter adds it as optional.
        /// </summary>
        protected virtual IWorkflowItem GetRepeatabilityABAInternalTestWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(InternalRepeatabilityAbaTestActivity), chapter, isMandatory, null);
        }

        protected virtual IWorkflowItem GetMcSensitivityTestWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(McSensitivityTestActivity), chapter, isMandatory, null);
        }

        /// <summary>
        /// The sensitivity display name that CreateAdjustmentChapter matches against the failed
        /// tests.
        /// </summary>
        protected virtual string GetMcSensitivityTestDisplayName => GetActivityDisplayName(typeof(McSensitivityTestActivity));
    }
}
