/*
 * Set-counters workflow for DPump, exported to MEF as an IAquariusBaseWorkflow. It takes the
 * chapter factory through IDPumpSetCountersTestChapterFactory and passes it to the single-module
 * functional-test base workflow. Its name is the same set/reset counters title that the chapter
 * uses.
 */
using System.ComponentModel.Composition;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DPump.SetCounters.Data
{
    public interface IDPumpSetCountersWorkflow : IAquariusBaseWorkflow
    {
    }

    [Export(typeof(IAquariusBaseWorkflow))]
    public class DPumpSetCountersWorkflow : SingleModuleFunctionalTestBaseWorkflow, IDPumpSetCountersWorkflow
    {
        #region Properties

        public override string Name
        {
            get { return AquariusText.SetResetCountersTitle; }
        }

        #endregion

        #region Constructors

        [ImportingConstructor]
        public DPumpSetCountersWorkflow(IDPumpSetCountersTestChapterFactory testChapterFactory)
            : base(testChapterFactory)
        {
        }

        #endregion
    }
}
