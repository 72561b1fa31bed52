// Stand-in for Prism's IConfirmation (Prism.Interactivity.InteractionRequest). Written from this project's callers.
namespace Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// A notification the user answers; Confirmed holds the answer.
    /// </summary>
    public interface IConfirmation : INotification
    {
        bool Confirmed { get; set; }
    }
}
