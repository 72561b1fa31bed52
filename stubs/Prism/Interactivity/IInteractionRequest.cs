// Stand-in for Prism's IInteractionRequest (Prism.Interactivity.InteractionRequest): what a view listens to.
using System;

namespace Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// A request for an interaction with the user, raised by a view model.
    /// </summary>
    public interface IInteractionRequest
    {
        event EventHandler<InteractionRequestedEventArgs> Raised;
    }
}
