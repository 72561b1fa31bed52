/*
 * States of clearing a counter; Ready is zero and so the default.
 */
namespace PRIRONOR.Calralio.Balance.Inspection
{
    public enum ClearCounterState
    {
        Ready,

        Downloading,

        ReadyToFinish,

        Error
    }
}
