/*
 * Specializes the maintenance chapter factory with the UV device's adjustment chapters. Each
 * method creates a named Chapter and adds at most one baseline adjustment item through
 * GetWorkflowItem, returning the chapter empty when no item applies, so callers can decide by
 * Items.Count.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Adjustments.Baseline;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Maintenance.MaintenanceReport;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.Drift;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport
{
    public class OsmanthusMaintenanceUvTestChapterFactory : OsmanthusMaintenanceBaseTestChapterFactory
    {
        public OsmanthusMaintenanceUvTestChapterFactory(IActivityFactory activityFactory) : base(activityFactory)
        {
        }
        public override Chapter CreateAdjustmentAndRepairChapter()
        {
            var chapter = new Chapter();
            chapter.Name = OsmanthusText.Adjustments;

            chapter.AddItem(GetWorkflowItem(typeof(BaseLineAdjustmentActivity), chapter, false));
            return chapter;
        }
        public override Chapter CreateAdjustmentChapter(IReadOnlyList<IWorkflowItem> testSet)
        {
            var chapter = new Chapter();
            chapter.Name = OsmanthusText.InstrumentStatusAdjustments;

            // An adjustment is offered only for a failed test other than the drift test, matched
            // by display name; a set whose only failure is the drift test yields an empty chapter,
            // which OsmanthusMaintenanceAsLeftTestWorkflow.ContinueWorkflow turns into
            // RepairOption.
            if (testSet.Where(x => x.Result == ExecutorResult.Failed && x.Name != GetActivityDisplayName(typeof(DriftTestActivity))).ToList().Count == 0)
            {
                return chapter;
            }

            chapter.AddItem(GetWorkflowItem(typeof(Adjustments.BaselineAsLeft.BaseLineAsLeftAdjustmentActivity), chapter, false));
            return chapter;
        }
        public override Chapter CreateAdjustmentAndRepairChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            var chapter = new Chapter();
            chapter.Name = OsmanthusText.AdjustmentAndRepairTitle;

            // The baseline item is added, with its stored result, only when the results hold a
            // BaselineAdjustment entry; otherwise the chapter stays empty.
            if (finishedResults.ContainsKey(OsmanthusTest.BaselineAdjustment))
            {
                chapter.AddItem(GetWorkflowItem(typeof(BaseLineAdjustmentActivity), chapter, false, finishedResults[OsmanthusTest.BaselineAdjustment]));
            }

            return chapter;
        }
    }
}
