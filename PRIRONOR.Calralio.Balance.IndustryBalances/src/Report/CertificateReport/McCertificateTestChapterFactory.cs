/*
 * Builds the certificate test chapter listing the mass comparator certificate tests: repeatability
 * (ABA and combined, each mandatory and optional), eccentricity, differential linearity and
 * sensitivity. One overload lists all seven tests as new items. The other lists only the tests
 * that already have a finished result and attaches that result to each item. Both keep the same
 * order and mark only the two mandatory repeatability tests as mandatory. Each item wraps an
 * activity type together with the activity factory given to the constructor.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator;
using PRIRONOR.Calralio.Balance.Test.Eccentricity.McCertificate;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential.McCertificate;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalCombinedMandatory;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalCombinedOptional;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalMandatory;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalOptional;
using PRIRONOR.Calralio.Balance.Test.Sensitivity.McCertificate;
using PRIRONOR.Calralio.Balance.Report.CertificateReport;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.Balance.IndustryBalances.Report.CertificateReport
{
    /// <summary>
    /// Defines factory class for McCertificatesTestChapter.
    /// </summary>
    public class McCertificateTestChapterFactory : TestChapterBaseFactory, IMcCertificateTestChapterFactory
    {

        /// <summary>
        /// Kept here as well as passed to the base, so that this class's GetWorkflowItem can hand
        /// it to each item it creates.
        /// </summary>
        private IActivityFactory _activityFactory;

        /// <summary>
        /// Constructor.
        /// </summary>
        public McCertificateTestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core)
            : base(activityFactory, builtInWeights, core)
        {
            _activityFactory = activityFactory;
        }

        /// <summary>
        /// Create the chapter, which contains all wrap test items
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            // A filtered-list chapter; items appear in the order they are added below.
            Chapter result = new CertificateChapter { IsFilteredList = true };

            // These calls go through base.GetWorkflowItem, so the base class creates the items
            // rather than this class's GetWorkflowItem. Each item gets a null finished result.
            result.AddItem(base.GetWorkflowItem(typeof(McCertificateExternalRepeatabilityAbaMandatoryTestActivity), result, true, null));
            result.AddItem(base.GetWorkflowItem(typeof(McCertificateExternalRepeatabilityCombinedMandatoryTestActivity), result, true, null));
            result.AddItem(base.GetWorkflowItem(typeof(McCertificateExternalRepeatabilityAbaOptionalTestActivity), result, false, null));
            result.AddItem(base.GetWorkflowItem(typeof(McCertificateExternalRepeatabilityCombinedOptionalTestActivity), result, false, null));
            result.AddItem(base.GetWorkflowItem(typeof(McCertificateEccentricityTestActivity), result, false, null));
            result.AddItem(base.GetWorkflowItem(typeof(McCertificateLinearityDifferentialTestActivity), result, false, null));
            result.AddItem(base.GetWorkflowItem(typeof(McCertificateSensitivityTestActivity), result, false, null));

            return result;
        }

        /// <summary>
        /// Create the chapter, which contains all wrap test items
        /// Depending on what has been already done in the verification tester
        /// </summary>
        public Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            Chapter result = new CertificateChapter { IsFilteredList = true };

            // Each test is added only if the dictionary has an entry keyed by its
            // MassComparatorTest value, and that entry's result is attached. For example, a
            // dictionary holding only McEccentricity and McSensitivity yields two optional items,
            // eccentricity then sensitivity. A null dictionary throws at this first lookup.
            if (finishedResults.ContainsKey(MassComparatorTest.McExternalRepeatabilityAbaMandatory))
            {
                // Unqualified, so this call resolves to the GetWorkflowItem declared in this
                // class.
                result.AddItem(GetWorkflowItem(typeof(McCertificateExternalRepeatabilityAbaMandatoryTestActivity), result, true, finishedResults[MassComparatorTest.McExternalRepeatabilityAbaMandatory]));
            }

            if (finishedResults.ContainsKey(MassComparatorTest.McExternalRepeatabilityCombinedMandatory))
            {
                result.AddItem(GetWorkflowItem(typeof(McCertificateExternalRepeatabilityCombinedMandatoryTestActivity), result, true, finishedResults[MassComparatorTest.McExternalRepeatabilityCombinedMandatory]));
            }

            if (finishedResults.ContainsKey(MassComparatorTest.McExternalRepeatabilityAbaOptional))
            {
                result.AddItem(GetWorkflowItem(typeof(McCertificateExternalRepeatabilityAbaOptionalTestActivity), result, false, finishedResults[MassComparatorTest.McExternalRepeatabilityAbaOptional]));
            }

            if (finishedResults.ContainsKey(MassComparatorTest.McExternalRepeatabilityCombinedOptional))
            {
                result.AddItem(GetWorkflowItem(typeof(McCertificateExternalRepeatabilityCombinedOptionalTestActivity), result, false, finishedResults[MassComparatorTest.McExternalRepeatabilityCombinedOptional]));
            }

            if (finishedResults.ContainsKey(MassComparatorTest.McEccentricity))
            {
                result.AddItem(GetWorkflowItem(typeof(McCertificateEccentricityTestActivity), result, false, finishedResults[MassComparatorTest.McEccentricity]));
            }

            if (finishedResults.ContainsKey(MassComparatorTest.McLinearityDifferential))
            {
                result.AddItem(GetWorkflowItem(typeof(McCertificateLinearityDifferentialTestActivity), result, false, finishedResults[MassComparatorTest.McLinearityDifferential]));
            }

            if (finishedResults.ContainsKey(MassComparatorTest.McSensitivity))
            {
                result.AddItem(GetWorkflowItem(typeof(McCertificateSensitivityTestActivity), result, false, finishedResults[MassComparatorTest.McSensitivity]));
            }

            return result;
        }

        /// <summary>
        /// Create a chapter test item
        /// </summary>
        public IWorkflowItem GetWorkflowItem(Type type, Chapter chapter, bool isMandatory, ExecutorResult finishedResult)
        {
            // IsMandatory is set through the object initializer after construction; the chapter
            // passed in is the one the item is being added to.
            return new CertificateActivityWorkflowItem(_activityFactory, type, chapter, finishedResult) { IsMandatory = isMandatory };
        }


    }
}
