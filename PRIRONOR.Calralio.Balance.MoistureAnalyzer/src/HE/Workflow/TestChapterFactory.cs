/*
 * Builds the HE analyzer's test and adjustment workflow chapters. CreateTestChapter adds
 * repeatability, eccentricity, linearity and sensitivity tests, with a certificate item first for
 * external tests. CreateAdjustmentChapter looks at the first failed test, ignoring repeatability,
 * and cascades. An eccentricity failure adds eccentricity, linearity and sensitivity adjustments.
 * A linearity failure adds linearity and sensitivity adjustments. A sensitivity failure adds
 * sensitivity adjustments only. Which sensitivity adjustments are added depends on built-in
 * weights and on the device exclusion list. The overrides at the end supply the analyzer-specific
 * adjustment activity types.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Eccentricity;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Sensitivity.ExternalUser;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.Test.Eccentricity;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential;
using PRIRONOR.Calralio.Balance.Test.Repeatability.External;
using PRIRONOR.Calralio.Balance.Test.Sensitivity;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

// ReSharper disable CoVariantArrayConversion

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.Workflow
{
    /// <summary>
    /// Testkapitelfabrik der Feuchtebestimmer
    /// </summary>
    public class TestChapterFactory : TestChapterBaseFactory, ITestChapterFactory
    {
        #region Konstruktor

        public TestChapterFactory(global::PRIRONOR.Calralio.IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core)
            : base(activityFactory, builtInWeights, core)
        {
        }

        #endregion

        #region Test Chapter
        
        /// <summary>
        /// Testkapitel erstellen
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            // Prüfungskapitel anlegen
            var chapter = new Chapter();
            // if type external: Ein Zertifikat anhängen
            if (testChapterType == TestChapterType.External)
            {
                // For external tests the certificate item comes before all tests.
                chapter.AddItem(new CertificateWorkflowItem(chapter));
            }

            // The third argument marks the item as mandatory: these three tests are mandatory only
            // for internal chapters. Sensitivity is always mandatory.
            chapter.AddItem(GetWorkflowItem(typeof(ExternalRepeatabilityTestActivity), chapter, testChapterType == TestChapterType.Intern, null));
            chapter.AddItem(GetWorkflowItem(typeof(ExternalEccentricityTestActivity), chapter, testChapterType == TestChapterType.Intern, null));
            chapter.AddItem(GetWorkflowItem(typeof(LinearityDifferentialTestActivity), chapter, testChapterType == TestChapterType.Intern, null));
            chapter.AddItem(GetWorkflowItem(typeof(ExternalSensitivityTestActivity), chapter, true, null));
            
            return chapter;
        }
        #endregion
        #region Adjustment chapter
        /// <summary>
        /// Justagekapitel erstellen erstellen
        /// </summary>
        public override Chapter CreateAdjustmentChapter(IReadOnlyList<IWorkflowItem> testSet)
        {
            var result = new Chapter { Name = PRIRONOR.Calralio.Balance.Properties.Text.Adjustments };
            var hasFailedCheck = false;
            // Failures are matched by activity display name. Repeatability failures never lead to
            // an adjustment.
            var failedTests = testSet.Where(x =>
                x.Result == ExecutorResult.NotOk && x.Name != GetActivityDisplayName(typeof(ExternalRepeatabilityTestActivity))).ToList();

            // With no relevant failure, the chapter has only its name and no items.
            if (failedTests.Count == 0)
            {
                return result;
            }

            // Only the first failure in testSet order decides. For example, failures in linearity
            // and then eccentricity yield linearity and sensitivity adjustments, but no
            // eccentricity adjustment.
            var firstFailedTest = failedTests.First();

            if (firstFailedTest.Name == GetActivityDisplayName(typeof(ExternalEccentricityTestActivity)))
            {
                hasFailedCheck = true;
                result.AddItem(GetEccentricityAdjustmentWorkflowItem(result, true));
            }

            // hasFailedCheck carries an earlier match forward, so each stage also adds all later
            // stages.
            if (hasFailedCheck || firstFailedTest.Name == GetActivityDisplayName(typeof(LinearityDifferentialTestActivity)))
            {
                hasFailedCheck = true;
                result.AddItem(GetLinearityAdjustmentWorkflowItem(result, true));
            }

            if (hasFailedCheck || firstFailedTest.Name == GetActivityDisplayName(typeof(ExternalSensitivityTestActivity)))
            {
                // Balances with built-in weights get the standard, internal service and internal
                // user sensitivity adjustments.
                if (BuiltInWeights.HasBuiltInWeights)
                {
                    result.AddItem(GetStandardAdjustmentWorkflowItem(result, true));
                    result.AddItem(GetInternalServiceSensitivityAdjustmentWorkflowItem(result, true));
                    result.AddItem(GetInternalUserSensitivityAdjustmentWorkflowItem(result, true));
                }
                else
                {
                    result.AddItem(GetExternalServiceSensitivityAdjustmentWorkflowItem(result, true));
                    // Fetching the list is outside the try, so only the search below is covered by
                    // the catch.
                    var deviceInfoExclusionList = Core.Context.DeviceInfoExclusionList.GetDeviceInfoExclusionList();
                    try
                    {
                        // The external user adjustment is skipped when its title appears in the
                        // exclusion list.
                        if (deviceInfoExclusionList.Find(x => x.Equals(PRIRONOR.Calralio.Balance.Properties.Text.ExternalUserSensitivityAdjustmentTitle)) != PRIRONOR.Calralio.Balance.Properties.Text.ExternalUserSensitivityAdjustmentTitle)
                        {
                            result.AddItem(GetExternalUserSensitivityAdjustmentWorkflowItem(result, true));
                        }
                    }
                    catch (System.Exception)
                    {
                        // If the search throws, the user adjustment is added anyway.
                        result.AddItem(GetExternalUserSensitivityAdjustmentWorkflowItem(result, true));
                    }
                }
            }


            return result;
        }
        #endregion

        #region Adjustment item

        /// <summary>
        /// Uses the moisture analyzer's own eccentricity adjustment activity.
        /// </summary>
        public override IWorkflowItem GetEccentricityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(EccentricityAdjustmentActivity), chapter, isMandatory, null);
        }

        /// <summary>
        /// Uses the moisture analyzer's external user sensitivity adjustment activity.
        /// </summary>
        public override IWorkflowItem GetExternalUserSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(Adjustment.Sensitivity.ExternalUser.ExternalUserSensitivityAdjustmentActivity), chapter, isMandatory, null);
        }
        #endregion

        /// <summary>
        /// Returns the general linearity adjustment activity type as the linearity adjustment for
        /// this analyzer.
        /// </summary>
        protected override System.Type GetLinearityAdjustmentActivityType()
        {
            return typeof(PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Linearity.GeneralLinearityAdjustmentActivity);
        }
    }
}
