/*
 * Steps of the authentication activity, in the order it moves through them.
 */
namespace PRIRONOR.Calralio.Checkweigher.Authentication
{
    public enum AuthenticationState
    {
        EnterRequestCode,
        ReadyToFinish,
        Finished
    }
}
