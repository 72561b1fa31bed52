/*
 * Builds the test and adjustment chapters for this balance family on top of the shared Tigris
 * factory. CreateTestChapter fills a chapter with four external test items, plus a leading
 * certificate item for plain tests. CreateAdjustmentChapter reads the results of such a test set
 * and returns an Adjustments chapter whose items depend on the first failed test and on whether
 * the balance has built-in weights. The remaining overrides map each adjustment slot to this
 * family's activity type through the base GetWorkflowItem.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Test.Eccentricity;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential;
using PRIRONOR.Calralio.Balance.Test.Repeatability.External;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Linearity.General;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.ExternalService;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.ExternalUser;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.InternalService;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Sensitivity.InternalUser;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Sensitivity;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using System;
using System.Collections.Generic;
using System.Linq;
using BalanceText = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Workflow
{
    public class TestChapterFactory : Calralio.Balance.TigrisBalances.Workflow.TestChapterFactory
    {
        /// <summary>
        /// Passes its dependencies to the base factory unchanged; the BuiltInWeights and Core
        /// members used below are inherited.
        /// </summary>
        public TestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core) : base(activityFactory, builtInWeights, core)
        {
        }

        /// <summary>
        /// Worked cases: Test gives a certificate plus four tests with only sensitivity mandatory;
        /// AsLeft gives four tests, all mandatory; any other type gives four tests with only
        /// sensitivity mandatory.
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            // The chapter is left unnamed here.
            var chapter = new Chapter();
            // Only the plain test chapter holds a certificate item, placed first; the as left
            // handlers read it as the first item of the first chapter.
            if (testChapterType == TestChapterType.Test)
            {
                chapter.AddItem(new CertificateWorkflowItem(chapter));
            }
            // These tests are mandatory only in as left chapters; the sensitivity test is always
            // mandatory.
            chapter.AddItem(GetWorkflowItem(typeof(ExternalRepeatabilityTestActivity), chapter, testChapterType == TestChapterType.AsLeft));
            chapter.AddItem(GetWorkflowItem(typeof(ExternalEccentricityTestActivity), chapter, testChapterType == TestChapterType.AsLeft));
            chapter.AddItem(GetWorkflowItem(typeof(LinearityDifferentialTestActivity), chapter, testChapterType == TestChapterType.AsLeft));
            chapter.AddItem(GetWorkflowItem(typeof(ExternalSensitivityTestActivity), chapter, isMandatory: true));
            return chapter;
        }

        public override Chapter CreateAdjustmentChapter(IReadOnlyList<IWorkflowItem> testSet)
        {
            var chapter = new Chapter();
            chapter.Name = BalanceText.Adjustments;

            var failure = false;
            // A failed repeatability test never triggers an adjustment, so it is left out here.
            var failedTests = testSet.Where(x => x.Result == ExecutorResult.Failed && x.Name != GetActivityDisplayName(typeof(ExternalRepeatabilityTestActivity))).ToList();

            if (failedTests.Count == 0)
            {
                // With no relevant failure the named chapter is returned with no items rather than
                // null.
                return chapter;
            }

            // Only the first failure decides; later failures add nothing of their own. Adjustments
            // cascade: eccentricity also brings linearity and sensitivity, and linearity also
            // brings sensitivity.
            var firstOrDefault = failedTests.First();

            // Example: failures in set order linearity then eccentricity make linearity first,
            // giving linearity plus sensitivity adjustments and no eccentricity adjustment.
            if(firstOrDefault.Name == GetActivityDisplayName(typeof(ExternalEccentricityTestActivity)))
            {
                failure = true;
                // This item comes from the base factory; this class does not override its getter.
                chapter.AddItem(GetEccentricityAdjustmentWorkflowItem(chapter, true));
            }

            // The failure flag carries the cascade, so an eccentricity failure also passes this
            // check and the sensitivity one below.
            if (failure || firstOrDefault.Name == GetActivityDisplayName(typeof(LinearityDifferentialTestActivity)))
            {
                failure = true;
                chapter.AddItem(GetLinearityAdjustmentWorkflowItem(chapter, true));
            }

            if (failure || firstOrDefault.Name == GetActivityDisplayName(typeof(ExternalSensitivityTestActivity)))
            {
                // With built-in weights the external sensitivity adjustments are replaced by the
                // standard and both internal sensitivity adjustments.
                if (BuiltInWeights.HasBuiltInWeights)
                {
                    chapter.AddItem(GetStandardAdjustmentWorkflowItem(chapter, true));
                    chapter.AddItem(GetInternalServiceSensitivityAdjustmentWorkflowItem(chapter, true));
                    chapter.AddItem(GetInternalUserSensitivityAdjustmentWorkflowItem(chapter, true));
                }
                else
                {
                    chapter.AddItem(GetExternalServiceSensitivityAdjustmentWorkflowItem(chapter, true));
                    // The user sensitivity adjustment is left out only when its title appears in
                    // the device exclusion list.
                    var deviceInfoExclusionList = Core.Context.DeviceInfoExclusionList.GetDeviceInfoExclusionList();
                    try
                    {
                        // A title absent from the list makes the lookup return something other
                        // than the title, so the user adjustment is added.
                        var AdjustmentTitle = deviceInfoExclusionList.Find(x => x.Equals(BalanceText.ExternalUserSensitivityAdjustmentTitle));
                        if (AdjustmentTitle != BalanceText.ExternalUserSensitivityAdjustmentTitle)
                        {
                            chapter.AddItem(GetExternalUserSensitivityAdjustmentWorkflowItem(chapter, true));
                        }
                    }
                    catch (Exception)
                    {
                        // An exception from the lookup or the add falls back to adding the user
                        // adjustment; fetching the list happens before the try and is not covered
                        // by it.
                        chapter.AddItem(GetExternalUserSensitivityAdjustmentWorkflowItem(chapter, true));
                    }
                }
            }
            return chapter;
        }

        // Adjustments
        public override IWorkflowItem GetLinearityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            // Same linearity activity as the MC factory uses; the external sensitivity overrides
            // below exist only in this factory.
            return GetWorkflowItem(typeof(GeneralLinearityAdjustmentActivity), chapter, isMandatory);
        }

        public override IWorkflowItem GetStandardAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(StandardAdjustmentActivity), chapter, isMandatory);
        }

        public override IWorkflowItem GetExternalServiceSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(ExternalServiceSensitivityAdjustmentActivity), chapter, isMandatory);
        }
        
        public override IWorkflowItem GetExternalUserSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(ExternalUserSensitivityAdjustmentActivity), chapter, isMandatory);
        }

        public override IWorkflowItem GetInternalServiceSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(InternalServiceSensitivityAdjustmentActivity), chapter, isMandatory);
        }

        public override IWorkflowItem GetInternalUserSensitivityAdjustmentWorkflowItem(Chapter chapter, bool isMandatory)
        {
            return GetWorkflowItem(typeof(InternalUserSensitivityAdjustmentActivity), chapter, isMandatory);
        }
    }
}
