/*
 * Lists the steps of a password reset. EnterRequestCode has value 0, so it is the default.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Tools.PasswordReset
{
    public enum PasswordResetState
    {
        EnterRequestCode,
        ReadyToFinish,
        Finished,
    }
}
