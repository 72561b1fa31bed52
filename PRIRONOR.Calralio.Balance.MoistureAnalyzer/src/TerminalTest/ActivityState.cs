/*
 * Terminal test activity states, including a test the terminal does not support.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.TerminalTest
{
    public enum ActivityState
    {
        ReadyToFinish,
        RunningTest,
        TestNotSupported
    }
}
