// Stand-in for Prism's InteractionRequestedEventArgs (Prism.Interactivity.InteractionRequest). Carries a raised
// request to whoever shows it (a view, or a test).
using System;

namespace Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// The notification to show, and the callback to call once the user is done with it.
    /// </summary>
    public class InteractionRequestedEventArgs : EventArgs
    {
        public InteractionRequestedEventArgs(INotification context, Action callback)
        {
            Context = context;
            Callback = callback;
        }

        public INotification Context { get; }

        public Action Callback { get; }
    }
}
