// Stand-in for Prism's InteractionRequest<T> (Prism.Interactivity.InteractionRequest). Written from this
// project's callers; needs no WPF.
using System;

namespace Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// Lets a view model ask the view to show a notification or confirmation, and hear back when it is done.
    /// </summary>
    public class InteractionRequest<T> : IInteractionRequest
        where T : INotification
    {
        public event EventHandler<InteractionRequestedEventArgs> Raised;

        public void Raise(T context)
        {
            Raise(context, c => { });
        }

        /// <summary>
        /// Raises the request; whoever shows it calls back with the (answered) context when it is closed.
        /// </summary>
        public void Raise(T context, Action<T> callback)
        {
            Raised?.Invoke(this, new InteractionRequestedEventArgs(context, () => callback?.Invoke(context)));
        }
    }
}
