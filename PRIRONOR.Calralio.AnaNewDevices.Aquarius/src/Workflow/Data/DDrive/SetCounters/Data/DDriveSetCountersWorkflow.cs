/*
 * Set-counters workflow for DDrive, exported to MEF as an IAquariusBaseWorkflow. It takes the
 * chapter factory through IDDriveSetCountersTestChapterFactory and passes it to the single-module
 * functional-test base workflow. Its name is the same set/reset counters title that the executable
 * and the chapter use.
 */
using System.ComponentModel.Composition;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DDrive.SetCounters.Data
{
    public interface IDDriveSetCountersWorkflow : IAquariusBaseWorkflow
    {
    }

    [Export(typeof(IAquariusBaseWorkflow))]
    public class DDriveSetCountersWorkflow : SingleModuleFunctionalTestBaseWorkflow, IDDriveSetCountersWorkflow
    {
        #region Properties

        public override string Name
        {
            get { return AquariusText.SetResetCountersTitle; }
        }

        #endregion

        #region Constructors

        [ImportingConstructor]
        public DDriveSetCountersWorkflow(IDDriveSetCountersTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {
        }

        #endregion
    }
}
