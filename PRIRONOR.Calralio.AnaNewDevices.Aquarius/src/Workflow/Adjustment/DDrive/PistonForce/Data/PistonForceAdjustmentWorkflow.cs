using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Adjustment.DDrive.PistonForce.Data
{
    /// <summary>
    /// The adjustment workflow of a D-Drive instrument.
    /// </summary>
    public class PistonForceAdjustmentWorkflow : AdjustmentBaseWorkflow, IPistonForceAdjustmentWorkflow
    {
        /// <summary>
        /// Gets the name of the workflow.
        /// </summary>
        /// <value>
        /// The name of the workflow.
        /// </value>
        public override string Name
        {
            // This is the same title as the piston home position workflow; the chapter factory
            // supplies the distinguishing piston force title.
            get { return AquariusText.DDrivesTitle; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PistonForceAdjustmentWorkflow"/> class using the specified TestChapter factory.
        /// </summary>
        /// <param name="testChapterFactory">The TestChapter factory.</param>
        public PistonForceAdjustmentWorkflow(IPistonForceAdjustmentTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {
        }
    }
}
