/*
 * States of clearing a counter: ready, downloading, ready to finish, or error.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Inspections.ClearCounter
{
    public enum ClearCounterState
    {
        Ready,
        Downloading,
        ReadyToFinish,
        Error
    }
}
