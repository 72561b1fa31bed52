/*
 * Creates the chapter for functional tests after adjustments, which holds one
 * DDriveWorkflowTestActivity item. The fresh overload always adds that item. The overload for
 * finished results adds it only when a result was stored under the key "DDrive AfterAdj", and it
 * carries that stored result over to the item.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Burette.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DDrive.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DPump.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
	public class FunctionalTestsAfterAdjustmentsTestChapterFactory : AquariusBaseTestChapterFactory, IFunctionalTestsAfterAdjustmentsTestChapterFactory
	{
		public FunctionalTestsAfterAdjustmentsTestChapterFactory(IActivityFactory activityFactory)
			: base(activityFactory)
		{
		}

        public override Chapter CreateTestChapter(WorkflowBase.Workflow.TestChapterType testChapterType)
		{
			// The item is built with the flag argument true and no preset result.
			AquariusMaintenanceChapter chapter = new AquariusMaintenanceChapter { Name = AquariusText.FunctionalTestsAfterAdjustmentsWorkflowTitle };

			chapter.AddItem(GetWorkflowItem(typeof(DDriveWorkflowTestActivity), chapter, true));

			return chapter;
		}

        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            // List filtering is turned off only on this restore path.
            var chapter = new AquariusMaintenanceChapter { IsFilteredList = false, Name = AquariusText.FunctionalTestsAfterAdjustmentsWorkflowTitle };
            
            ExecutorResult existingResult;
            // If the key is missing, the chapter is returned with no items rather than with an
            // unrun item.
            if (finishedResults.TryGetValue("DDrive AfterAdj", out existingResult))
            {
                chapter.AddItem(GetWorkflowItem(typeof(DDriveWorkflowTestActivity), chapter, true, existingResult));
            }
            return chapter;
        }
	}
}
