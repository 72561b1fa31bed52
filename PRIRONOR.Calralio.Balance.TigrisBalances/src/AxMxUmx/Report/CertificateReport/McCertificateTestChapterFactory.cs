/*
 * Builds certificate report chapters that list two ABA repeatability test activities: an external
 * window variant and an internal window variant. One entry point lists both activities without
 * results. The other includes only those whose results appear in a dictionary of finished runs
 * keyed by mass comparator test. Each chapter item is a workflow item that carries the activity
 * type, its owning chapter, a mandatory flag and any finished result.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.BaseClasses.Workflow;
using PRIRONOR.Calralio.Balance.CustomerReportXmlGenerators.MassComparator;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.McCertificate.External;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.McCertificate.External.Window;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.McCertificate.Internal;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Repeatability.ABA.McCertificate.Internal.Window;
using PRIRONOR.Calralio.Balance.Report.CertificateReport;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Report.CertificateReport
{
    public class McCertificateTestChapterFactory : TestChapterBaseFactory, IMcCertificateTestChapterFactory
    {
        /// <summary>
        /// The same factory handed to the base, kept here so GetWorkflowItem can pass it to each
        /// CertificateActivityWorkflowItem it creates.
        /// </summary>
        private readonly IActivityFactory _activityFactory;

        public McCertificateTestChapterFactory(IActivityFactory activityFactory, IBuiltInWeights builtInWeights, ICore core)
            : base(activityFactory, builtInWeights, core)
        {
            _activityFactory = activityFactory;
        }

        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            CertificateChapter chapter = new CertificateChapter {IsFilteredList = true};

            // Calls the base class implementation explicitly rather than this class's
            // GetWorkflowItem. The external activity is marked mandatory, the internal one
            // optional, and neither has a result yet.
            chapter.AddItem(base.GetWorkflowItem(typeof(McCertificateWindowExternalRepeatabilityAbaTestActivity), chapter, true, null));
            chapter.AddItem(base.GetWorkflowItem(typeof(McCertificateWindowInternalRepeatabilityAbaTestActivity), chapter, false, null));

            return chapter;
        }

        public Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            CertificateChapter chapter = new CertificateChapter { IsFilteredList = true };

            // Each activity is added only when its key is present, so an empty dictionary yields
            // an empty chapter.
            if (finishedResults.ContainsKey(MassComparatorTest.McExternalRepeatabilityWindow))
            {
                chapter.AddItem(GetWorkflowItem(typeof(McCertificateWindowExternalRepeatabilityAbaTestActivity), chapter, true,
                    finishedResults[MassComparatorTest.McExternalRepeatabilityWindow]));
            }

            // The result stored under the internal ABA key is attached to the internal window
            // activity.
            if (finishedResults.ContainsKey(MassComparatorTest.McInternalRepeatabilityAba))
            {
                chapter.AddItem(GetWorkflowItem(typeof(McCertificateWindowInternalRepeatabilityAbaTestActivity), chapter, false,
                    finishedResults[MassComparatorTest.McInternalRepeatabilityAba]));
            }

            return chapter;
        }

        public IWorkflowItem GetWorkflowItem(Type type, Chapter chapter, bool isMandatory, ExecutorResult finishedResult)
        {
            // The finishedResult is passed on as given, so it may be null.
            var item = new CertificateActivityWorkflowItem(_activityFactory, type, chapter, finishedResult)
            {
                IsMandatory = isMandatory,
            };

            return item;
        }
    }
}
