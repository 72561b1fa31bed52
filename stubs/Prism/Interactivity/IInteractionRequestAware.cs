// Stand-in for Prism's IInteractionRequestAware (Prism.Interactivity.InteractionRequest). Written from this
// project's callers (view models shown by an interaction request, which close it through FinishInteraction).
using System;

namespace Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// A content that knows the notification it shows and how to end the interaction.
    /// </summary>
    public interface IInteractionRequestAware
    {
        INotification Notification { get; set; }

        Action FinishInteraction { get; set; }
    }
}
