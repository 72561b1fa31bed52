/*
 * Names the states a checklist test can be in, covering initialization, running, reading results,
 * cancellation, finishing and several distinct error states.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    /// <summary>
    /// Values follow declaration order from 0, so ReadyState is the default, and inserting a member
    /// renumbers those after it.
    /// </summary>
    public enum ChecklistTestState
    {
        ReadyState,
        PreparingDeviceBeforeExecuting,
        RunningState,
        ErrorState,
        MissingFileError,
        ReadingResultError,
        FinishedState,
        InitializeState,
        ReadyToFinishState,
        OpenConfigFile,
        MethodCancelledState,
        MethodFinishedState,
        SelectConfigFileState,
        ReadyToStartState,
        OpenAndSendConfigFileState,
        ReadingResultState,
        StartMethodErrorState,
        ExecuteMethodErrorState,
    }
}
