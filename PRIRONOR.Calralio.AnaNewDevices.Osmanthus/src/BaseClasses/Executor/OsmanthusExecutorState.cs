/*
 * States an executor can report. ReadyState is zero and therefore the default, and the rest are
 * numbered implicitly in declaration order, so reordering them changes their values.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor
{
    public enum OsmanthusExecutorState
    {
        ReadyState = 0,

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

        ExecuteMethodErrorState
    }
}
