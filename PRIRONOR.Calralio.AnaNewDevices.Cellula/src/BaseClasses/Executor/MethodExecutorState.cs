/*
 * Lists the states a method executor moves through, including several distinct error states.
 * Members have no explicit values, so numbers follow declaration order from 0 and inserting a
 * member shifts every later value.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor
{
    public enum MethodExecutorState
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
        WrongTestSlideUsed
    }
}
