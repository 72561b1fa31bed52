/*
 * Builds the test and adjustment chapters for the moisture analyzer. A test chapter always holds
 * the repeatability, eccentricity, linearity-differential and sensitivity tests, and a mandatory
 * chapter adds a certificate in front of them. The adjustment chapter starts at the first failed
 * test, ignoring repeatability, and then cascades through eccentricity, linearity and sensitivity.
 * From the point where it enters, every later adjustment is also added. Which sensitivity
 * adjustments appear depends on built-in weights and the device exclusion list.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.Inspection;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Eccentricity;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Sensitivity;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Sensitivity.ExternalUser;
using PRIRONOR.Calralio.Balance.Test.Repeatability.External;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential;
using PRIRONOR.Calralio.Balance.Report;
using PRIRONOR.Calralio.Balance.Test.Eccentricity;
using PRIRONOR.Calralio.Balance.Test.Linearity;
using PRIRONOR.Calralio.Balance.Test.Sensitivity;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow.Maintenance;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Standard;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Workflow
{
    public class TestChapterFactory : TestChapterBaseFactory, ITestChapterFactory
    {
        public TestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core)
            : base(activityFactory, builtInWeights, core)
        {
        }

        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            Chapter chapter = new Chapter();

            if (testChapterType == TestChapterType.MandatoryTest)
            {
                // Only mandatory test chapters start with the certificate item.
                chapter.AddItem(new CertificateWorkflowItem(chapter));
            }

            // The third argument, the same flag the overrides below pass as isMandatory, is true
            // only for AdditionalTest chapters. The sensitivity test always passes true.
            chapter.AddItem(GetWorkflowItem(typeof(ExternalRepeatabilityTestActivity), chapter, testChapterType == TestChapterType.AdditionalTest));
            chapter.AddItem(GetWorkflowItem(typeof(ExternalEccentricityTestActivity), chapter, testChapterType == TestChapterType.AdditionalTest));
            chapter.AddItem(GetWorkflowItem(typeof(LinearityDifferentialTestActivity), chapter, testChapterType == TestChapterType.AdditionalTest));
            chapter.AddItem(GetWorkflowItem(typeof(ExternalSensitivityTestActivity), chapter, true));

            return chapter;
        }

        public override Chapter CreateAdjustmentChapter(IReadOnlyList<IWorkflowItem> testSet)
        {
            Chapter chapter = new Chapter();
            // The name is set before the early return, so an empty adjustment chapter is still
            // titled.
            chapter.Name = PRIRONOR.Calralio.Balance.Properties.Text.Adjustments;

            // Once a step is reached, this flag pulls in every later step. Example: if the first
            // failure is linearity, the chapter gets the linearity adjustment plus the sensitivity
            // adjustments, but no eccentricity adjustment.
            bool subReached = false;
            // Tests are matched by display name. Repeatability failures never cause an adjustment.
            // The order of testSet decides which failure counts as first.
            var failedWorkflowItems =
                testSet.Where(x => x.Result == ExecutorResult.Failed && x.Name != GetActivityDisplayName(typeof(ExternalRepeatabilityTestActivity))).ToList();
            // With no relevant failure, the chapter is returned empty.
            if (failedWorkflowItems.Count == 0)
                return chapter;

            var firstFailedTest = failedWorkflowItems.First();

            if (firstFailedTest.Name == GetActivityDisplayName(typeof(ExternalEccentricityTestActivity)))
            {
                subReached = true;
                chapter.AddItem(GetEccentricityAdjustmentWorkflowItem(chapter, true));
            }

            if (subReached || firstFailedTest.Name == GetActivityDisplayName(typeof(LinearityDifferentialTestActivity)))
            {
                subReached = true;
                chapter.AddItem(GetLinearityAdjustmentWorkflowItem(chapter, true));
            }

            if (subReached || firstFailedTest.Name == GetActivityDisplayName(typeof(ExternalSensitivityTestActivity)))
            {
                // With built-in weights, the standard, internal service and internal user
                // sensitivity adjustments are added. Without them, the external service adjustment
                // is added, and the external user adjustment follows as described below.
                if (BuiltInWeights.HasBuiltInWeights)
                {
                    chapter.AddItem(GetStandardAdjustmentWorkflowItem(chapter, true));
                    chapter.AddItem(GetInternalServiceSensitivityAdjustmentWorkflowItem(chapter, true));
                    chapter.AddItem(GetInternalUserSensitivityAdjustmentWorkflowItem(chapter, true));
                }
                else
                {
                    chapter.AddItem(GetExternalServiceSensitivityAdjustmentWorkflowItem(chapter, true));

                    var exlist = Core.Context.DeviceInfoExclusionList.GetDeviceInfoExclusionList();
                    try
                    {
                        // The external user adjustment is added unless the exclusion list holds an
                        // entry equal to its title.
                        if(exlist.Find(x => x.Equals(PRIRONOR.Calralio.Balance.Properties.Text.ExternalUserSensitivityAdjustmentTitle)) !=
                            PRIRONOR.Calralio.Balance.Properties.Text.ExternalUserSensitivityAdjustmentTitle)
                            chapter.AddItem(GetExternalUserSensitivityAdjustmentWorkflowItem(chapter, true));
                    }
                    catch (Exception)
                    {
                        // If the lookup throws, for example when the list is null, the external
                        // user adjustment is still added.
                        chapter.AddItem(GetExternalUserSensitivityAdjustmentWorkflowItem(chapter, true));
                    }
                }
            }

            return chapter;
        }

        /// <summary>
        /// Points the base hook at the moisture analyzer's eccentricity adjustment activity.
        /// </summary>
        public override IWorkflowItem GetEccentricityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(EccentricityAdjustmentActivity), chapter, isMandatory);
        }

        /// <summary>
        /// Points the base hook at the moisture analyzer's external user sensitivity adjustment
        /// activity.
        /// </summary>
        public override IWorkflowItem GetExternalUserSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return
                GetWorkflowItem(typeof(ExternalUserSensitivityAdjustmentActivity), chapter, isMandatory);
        }
    }
}
