// Stand-in for Prism's INotification (Prism.Interactivity.InteractionRequest). Written from this project's callers.
namespace Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// What an interaction request shows the user: a title and a content.
    /// </summary>
    public interface INotification
    {
        string Title { get; set; }

        object Content { get; set; }
    }
}
