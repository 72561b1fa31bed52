/*
 * Closing-steps activity whose Proceed is a two-step state machine. A call in Initialized moves to
 * Started, and the next call sets the result to Finished and raises Completed.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.ClosingSteps;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.ClosingSteps
{
    public class ClosingStepsActivity : ClosingStepsBaseActivity
    {
        public ClosingStepsActivity(IClosingStepsList closingStepsList, ICore core, IDeviceCommunication deviceCommunication) : base(closingStepsList, core,
            deviceCommunication)
        {
        }

        /// <summary>
        /// States other than Initialized and Started match no case, so Proceed changes nothing in
        /// them. Result is set before RaiseCompleted, so completion handlers already see Finished.
        /// </summary>
        public override void Proceed()
        {
            switch (State)
            {
            case ClosingStepsActivityState.Initialized:
                State = ClosingStepsActivityState.Started;
                break;

            case ClosingStepsActivityState.Started:
                Result = ExecutorResult.Finished;
                RaiseCompleted();
                break;
            }
        }
    }
}
