/*
 * Movement states; Idle is 0 and the default, test outcomes have their own members.
 */
namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    public enum MovingState
    {
        Idle,
        Ready,
        Running,
        Error,

        TestError,
        TestOkay,

        TestRunning,
        VialRequested
    }
}
