/*
 * Chapter factory for the DSens polarized sensor adjustment. For any requested chapter type it
 * returns one chapter titled PolarizedSensorTitle with two items in fixed order: the DSens module
 * definition activity, then DSensorAdjustmentActivity. The type argument is not read. The overload
 * that takes finished results returns an empty AquariusChapter with no name.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DSens.PolarizedSensor.DefineModules;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DSensor.Workflow;
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DSens.PolarizedSensor.Data
{
    public class DSensTestChapterFactory : AquariusBaseTestChapterFactory, IDSensTestChapterFactory, IAquariusBaseTestChapterFactory, ICertificateTestChapterFactory, IWorkflowTestChapterBaseFactory, IUniqueExtension
    {
        public DSensTestChapterFactory(IActivityFactory activityFactory)
          : base(activityFactory)
        {
        }

        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            AquariusChapter chapter = new AquariusChapter()
            {
                Name = AquariusText.PolarizedSensorTitle
            };
            // Added first because AdjustmentBaseWorkflow.CanStartItem lets each later item start
            // only once the item before it has passed.
            chapter.AddItem(GetWorkflowItem(typeof(DefineModulesActivity), chapter, true, null));
            chapter.AddItem(GetWorkflowItem(typeof(DSensorAdjustmentActivity), chapter, true, null));
            return chapter;
        }

        /// <summary>
        /// Finished results are not read; every call yields a new, empty chapter.
        /// </summary>
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new AquariusChapter();
        }
    }
}
