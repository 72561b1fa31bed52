using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonHomePosition.Data
{
    /// <summary>
    /// The adjustment workflow of a D-Drive instrument.
    /// </summary>
    public class PistonHomePositionAdjustmentWorkflow : AdjustmentBaseWorkflow, IPistonHomePositionAdjustmentWorkflow
    {
        /// <summary>
        /// Gets the name of the workflow.
        /// </summary>
        /// <value>
        /// The name of the workflow.
        /// </value>
        public override string Name
        {
            // Both D-Drive adjustment workflows return this same title, so the name alone does not
            // tell the piston home position workflow apart from the piston force workflow.
            get { return AquariusText.DDrivesTitle; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PistonHomePositionAdjustmentWorkflow"/> class using the specified TestChapter factory.
        /// </summary>
        /// <param name="testChapterFactory">The TestChapter factory.</param>
        public PistonHomePositionAdjustmentWorkflow(IPistonHomePositionTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {
        }
    }
}
