/*
 * Chapter factory for spindle compensation adjustment. Asked for a chapter type, it builds one
 * named chapter holding a module definition step followed by the spindle compensation step. The
 * type argument is not read, so every requested type yields the same two items. Given finished
 * results, it returns an empty AquariusChapter instead.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.DefineModules;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.SpindleCompensation.Workflow;
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.SpindleCompensation.Data
{
    public class SpindleCompensationAdjustmentTestChapterFactory : AquariusBaseTestChapterFactory, ISpindleCompensationAdjustmentTestChapterFactory, IAquariusBaseTestChapterFactory, ICertificateTestChapterFactory, IWorkflowTestChapterBaseFactory, IUniqueExtension
    {
        public SpindleCompensationAdjustmentTestChapterFactory(IActivityFactory activityFactory)
          : base(activityFactory)
        {
        }

        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            AquariusChapter aquariusChapter = new AquariusChapter();
           aquariusChapter.Name = AquariusText.SpindleCompensationTitle;
            // Order matters here: AdjustmentBaseWorkflow.CanStartItem lets the second item start
            // only after this first one has passed.
            aquariusChapter.AddItem(GetWorkflowItem(typeof(PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.DefineModules.DefineModulesActivity), aquariusChapter, true, null));
            aquariusChapter.AddItem(GetWorkflowItem(typeof(SpindleCompensationAdjustmentActivity), aquariusChapter, true, null));
            return aquariusChapter;
        }

        /// <summary>
        /// Returns a chapter with no name and no items, so a workflow rebuilt through this overload
        /// has no items that can start.
        /// </summary>
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new AquariusChapter();
        }
    }
}
