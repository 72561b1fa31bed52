/*
 * Executable for the polarized sensor adjustment, titled PolarizedSensorTitle and given the DSens
 * polarized sensor workflow collection, whose single workflow supplies the chapters. Once the base
 * constructor has finished, it creates its own activity with the executable as owner and exposes
 * it through WorkflowActivity. Report type and start handling come from the adjustment base.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DSens.PolarizedSensor.Data;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DSens.PolarizedSensor.PolarizedSensorAdjustment
{
    public class PolarizedSensorAdjustmentExecutable : AdjustmentWorkflowBaseExecutable
    {
        private readonly IActivity _activity;

        public override string Name => AquariusText.PolarizedSensorTitle;

        protected override IActivity WorkflowActivity => _activity;

        public PolarizedSensorAdjustmentExecutable(IDSensPolarizedSensorAdjustmentWorkflowCollection workflowCollection, IAquariusCustomerReportFileHandler customerReportFileHandler, IRecordService recordService)
          : base(workflowCollection, customerReportFileHandler, recordService)
        {
            _activity = new PolarizedSensorAdjustmentActivity(this);
        }
    }
}
