/*
 * Declares three enums used by the 7Direct executor: the states the executor can be in, including
 * several error states, the formats a data class can take, and the methods it can run.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor
{
    /// <summary>
    /// No member has an explicit number, so each is numbered by position from zero, and inserting a
    /// member shifts every value after it.
    /// </summary>
    public enum AnaSevenExecutorState
    {
        ReadyState,
        RunningState,
        ErrorState,
        MissingFileError,
        ReadingResultError,
        SendingConfigFileError,
        FinishedState,
        InitializeState,
        ReadyToFinishState,
        OpenConfigFile,
        MethodCancelledState,
        MethodFinishedState,
        AsFoundCertificateExists,
        SelectConfigFileState,
        ReadyToStartState,
        OpenAndSendConfigFileState,
        StartMethodErrorState,
        ReadingResultState
    }
    public enum DataClassFormat
    {
        /// <summary>
        /// NoFormat is zero, the default of an unset field of this type.
        /// </summary>
        NoFormat,
        TestFormat,
        AdjustFormat,
        ToolFormat,
        InterfaceTestFormat,
        InputsTestFormat,
        AdjustConductivityFormat
    }
    public enum SevenDirectMethods
    {
        /// <summary>
        /// SpHSDNone is zero, the default of an unset field of this type.
        /// </summary>
        SpHSDNone,
        SpHSDCalmV,
        SpHSDCalNTC,
        SpHSDCalPt,
        SpHSDCalConR,
        SpHSDCalConT,
        SpHSDUSPTest,
        SpHSDAdjmV,
        SpHSDAdjNTC,
        SpHSDAdjPT,
        SpHSDAdjCond,
        SpHSDIntTest,
        SpHSDInputsTest
    }
}
