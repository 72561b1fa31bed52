/*
 * Builds the resistivity device's certificate test chapter from PhMvInputActivity,
 * PhTempNtc30kOhmActivity and TemperaturePt1000Activity, using GetWorkflowItem inherited from
 * SevenDirectBaseTestChapterFactory. One overload lays out all three tests for a new run. The
 * other rebuilds a chapter from tests that already finished and hands each stored ExecutorResult
 * to its item. Both overloads add items in the same fixed order.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.PhMvInput;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.PhTempNtc30kOhm;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.TemperaturePt1000;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Device.Resistivity
{
    public class SevenDirectCertificateTestChapterFactory : SevenDirectBaseTestChapterFactory, ISevenDirectCertificateTestChapterFactory
    {
        public SevenDirectCertificateTestChapterFactory(IActivityFactory activityFactory) : base(activityFactory)
        {
        }

        /// <summary>
        /// Adds all three test activities to the new chapter, each bound to that chapter, with no
        /// result attached.
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            var testChapter = new Chapter();
            testChapter.AddItem(GetWorkflowItem(typeof(PhMvInputActivity), testChapter, true));
            testChapter.AddItem(GetWorkflowItem(typeof(PhTempNtc30kOhmActivity), testChapter, true));
            testChapter.AddItem(GetWorkflowItem(typeof(TemperaturePt1000Activity), testChapter, true));
            return testChapter;
        }

        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            // IsFilteredList is turned off for the rebuilt chapter. A test is added only when
            // finishedResults holds its SevenDirectTest key, so an empty dictionary gives an empty
            // chapter. For example, results for only PhMvInput and TemperaturePt1000 give a
            // chapter of those two, in that order, whatever order the dictionary holds them in.
            var testChapter = new Chapter {IsFilteredList = false};
            if (finishedResults.ContainsKey(SevenDirectTest.PhMvInput))
            {
                testChapter.AddItem(GetWorkflowItem(typeof(PhMvInputActivity), testChapter, true,
                    finishedResults[SevenDirectTest.PhMvInput]));
            }

            if (finishedResults.ContainsKey(SevenDirectTest.PhTempNtc30kOhm))
            {
                testChapter.AddItem(GetWorkflowItem(typeof(PhTempNtc30kOhmActivity), testChapter, true,
                    finishedResults[SevenDirectTest.PhTempNtc30kOhm]));
            }

            if (finishedResults.ContainsKey(SevenDirectTest.TemperaturePt1000))
            {
                testChapter.AddItem(GetWorkflowItem(typeof(TemperaturePt1000Activity), testChapter, true,
                    finishedResults[SevenDirectTest.TemperaturePt1000]));
            }

            return testChapter;
        }
    }
}
