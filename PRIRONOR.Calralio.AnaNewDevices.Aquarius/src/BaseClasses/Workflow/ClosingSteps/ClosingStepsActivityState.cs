/*
 * Closing-steps activity states, where Initialize is 0 and the default and MissingFileError is 5.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.ClosingSteps
{
    public enum ClosingStepsActivityState
    {
        Initialize,
        Initialized,
        Started,
        ReadyToFinish,
        Finished,
        MissingFileError
    }
}
