using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportFileHandler;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonForce.Data;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonForce.PistonForceAdjustment
{
    /// <summary>
    /// The adjustment workflow executable for DDrive units.
    /// </summary>
    public class PistonForceAdjustmentExecutable : AdjustmentWorkflowBaseExecutable
    {
        /// <summary>
        /// Set once in the constructor and exposed through WorkflowActivity.
        /// </summary>
        private readonly IActivity _activity;

        /// <summary>
        /// Gets the name of the executable.
        /// </summary>
        /// <value>
        /// The name of the executable.
        /// </value>
        public override string Name
        {
            // This matches the chapter name set by the piston force chapter factory.
            get { return AquariusText.PistonForceAdjustmentTitle; }
        }

        /// <summary>
        /// Gets the workflow's activity.
        /// </summary>
        /// <value>
        /// The workflow's activity.
        /// </value>
        protected override IActivity WorkflowActivity
        {
            get { return _activity; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PistonForceAdjustmentExecutable"/> class.
        /// </summary>
        /// <param name="workflowCollection">The workflow collection.</param>
        /// <param name="customerReportFileHandler">The customer report file handler.</param>
        /// <param name="recordService">The record service.</param>
        public PistonForceAdjustmentExecutable(IPistonForceAdjustmentWorkflowCollection workflowCollection, IAquariusCustomerReportFileHandler customerReportFileHandler, IRecordService recordService)
            : base(workflowCollection, customerReportFileHandler, recordService)
        {
            // The activity is created after the base constructor has run, so any base code that
            // reads WorkflowActivity during construction gets null.
            _activity = new PistonForceAdjustmentActivity(this);
        }
    }
}
