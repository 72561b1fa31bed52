namespace PRIRONOR.Calralio.Shell
{
    /// <summary>
    /// A device interaction the user confirms, rather than only acknowledges.
    /// </summary>
    public class UserConfirmation : UserInteraction
    {
    }
}
