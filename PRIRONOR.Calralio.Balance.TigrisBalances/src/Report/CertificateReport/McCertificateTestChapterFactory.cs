/*
 * Builds the certificate report chapter that lists the mass comparator test activities. The
 * chapter can be built in two ways. The override lists all eight activities in a fixed order. The
 * dictionary overload lists only the activities that have a finished result, and it gives each
 * item its result. Both create a CertificateChapter with IsFilteredList set, and both mark only
 * the two external mandatory repeatability tests as mandatory. The result-aware items are built by
 * this class's GetWorkflowItem, which uses the stored activity factory. The other overload uses
 * the inherited three-argument GetWorkflowItem.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator;
using PRIRONOR.Calralio.Balance.Test.Eccentricity.McCertificate;
using PRIRONOR.Calralio.Balance.Test.Linearity.Differential.McCertificate;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalCombinedMandatory;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalCombinedOptional;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalMandatory;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalOptional;
using PRIRONOR.Calralio.Balance.Report.CertificateReport;
using PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.Internal;
using PRIRONOR.Calralio.Balance.Test.Sensitivity.McCertificate;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using Core = PRIRONOR.Calralio.ICore;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Report.CertificateReport
{
    public class McCertificateTestChapterFactory : TestChapterBaseFactory, IMcCertificateTestChapterFactory
    {
        /// <summary>
        /// Stored here because the result-aware GetWorkflowItem needs it to construct items; the
        /// same factory is also handed to the base constructor.
        /// </summary>
        private IActivityFactory _activityFactory;

        public McCertificateTestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, Core core) : base(
            activityFactory, builtInWeights, core)
        {
            _activityFactory = activityFactory;
        }

        /// <summary>
        /// testChapterType is never read, so every call adds the same eight items in the same order
        /// and passes no finished result to any of them.
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            var testChapter = new CertificateChapter {IsFilteredList = true};
            testChapter.AddItem(
                GetWorkflowItem(typeof(McCertificateExternalRepeatabilityAbaMandatoryTestActivity), testChapter, true));
            testChapter.AddItem(
                GetWorkflowItem(typeof(McCertificateExternalRepeatabilityCombinedMandatoryTestActivity), testChapter, true));
            testChapter.AddItem(
                GetWorkflowItem(typeof(McCertificateExternalRepeatabilityAbaOptionalTestActivity), testChapter, false));
            testChapter.AddItem(
                GetWorkflowItem(typeof(McCertificateExternalRepeatabilityCombinedOptionalTestActivity), testChapter,
                    false));
            testChapter.AddItem(
                GetWorkflowItem(typeof(McCertificateInternalRepeatabilityAbaTestActivity), testChapter, false));
            testChapter.AddItem(
                GetWorkflowItem(typeof(McCertificateEccentricityTestActivity), testChapter, false));
            testChapter.AddItem(
                GetWorkflowItem(typeof(McCertificateLinearityDifferentialTestActivity), testChapter, false));
            testChapter.AddItem(
                GetWorkflowItem(typeof(McCertificateSensitivityTestActivity), testChapter, false));
            return testChapter;
        }

        /// <summary>
        /// Adds an item only for tests whose key is in finishedResults, and each item receives its
        /// matching ExecutorResult. The order of the items comes from the fixed sequence of checks
        /// below, not from the dictionary's order. An empty dictionary yields an empty chapter, and
        /// a null dictionary throws at the first ContainsKey call.
        /// </summary>
        public Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            var testChapter = new CertificateChapter { IsFilteredList = true };
            // Example: if finishedResults holds only McSensitivity and McEccentricity, the chapter
            // gets two items, eccentricity first and then sensitivity, both marked not mandatory.
            if (finishedResults.ContainsKey(MassComparatorTest.McExternalRepeatabilityAbaMandatory))
            {
                testChapter.AddItem(
                    GetWorkflowItem(typeof(McCertificateExternalRepeatabilityAbaMandatoryTestActivity), testChapter,
                        true, finishedResults[MassComparatorTest.McExternalRepeatabilityAbaMandatory]));
            }
            if (finishedResults.ContainsKey(MassComparatorTest.McExternalRepeatabilityCombinedMandatory))
            {
                testChapter.AddItem(
                    GetWorkflowItem(typeof(McCertificateExternalRepeatabilityCombinedMandatoryTestActivity), testChapter,
                     true,finishedResults[MassComparatorTest.McExternalRepeatabilityCombinedMandatory]));
            }
            if (finishedResults.ContainsKey(MassComparatorTest.McExternalRepeatabilityAbaOptional))
            {
                testChapter.AddItem(
                    GetWorkflowItem(typeof(McCertificateExternalRepeatabilityAbaOptionalTestActivity), testChapter, false,
                        finishedResults[MassComparatorTest.McExternalRepeatabilityAbaOptional]));
            }
            if (finishedResults.ContainsKey(MassComparatorTest.McExternalRepeatabilityCombinedOptional))
            {
                testChapter.AddItem(
                    GetWorkflowItem(typeof(McCertificateExternalRepeatabilityCombinedOptionalTestActivity), testChapter,false,
                        finishedResults[MassComparatorTest.McExternalRepeatabilityCombinedOptional]));
            }
            if (finishedResults.ContainsKey(MassComparatorTest.McInternalRepeatabilityAba))
            {
                testChapter.AddItem(
                    GetWorkflowItem(typeof(McCertificateInternalRepeatabilityAbaTestActivity), testChapter, false,
                        finishedResults[MassComparatorTest.McInternalRepeatabilityAba]));
            }
            if (finishedResults.ContainsKey(MassComparatorTest.McEccentricity))
            {
                testChapter.AddItem(
                    GetWorkflowItem(typeof(McCertificateEccentricityTestActivity), testChapter, false,
                        finishedResults[MassComparatorTest.McEccentricity]));
            }
            if (finishedResults.ContainsKey(MassComparatorTest.McLinearityDifferential))
            {
                testChapter.AddItem(
                    GetWorkflowItem(typeof(McCertificateLinearityDifferentialTestActivity), testChapter, false,
                        finishedResults[MassComparatorTest.McLinearityDifferential]));
            }
            if (finishedResults.ContainsKey(MassComparatorTest.McSensitivity))
            {
                testChapter.AddItem(
                    GetWorkflowItem(typeof(McCertificateSensitivityTestActivity), testChapter, false,
                        finishedResults[MassComparatorTest.McSensitivity]));
            }
            return testChapter;
        }

        /// <summary>
        /// Wraps the activity type, chapter and finished result in a
        /// CertificateActivityWorkflowItem built with the stored factory. The object initializer
        /// sets IsMandatory after the constructor has run.
        /// </summary>
        public IWorkflowItem GetWorkflowItem(System.Type type, Chapter chapter, bool isMandatory, ExecutorResult finishedResult)
        {
            return new CertificateActivityWorkflowItem(_activityFactory, type, chapter, finishedResult)
            {
                IsMandatory = isMandatory
            };
        }
    }
}
