// Stand-in for Prism's DelegateCommandBase (Prism.Commands): the part of a delegate command that raises
// CanExecuteChanged and follows observed properties. Written from this project's callers; needs no WPF.
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// Base of <see cref="DelegateCommand"/> and <see cref="DelegateCommand{T}"/>.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly SynchronizationContext _synchronizationContext;

        protected DelegateCommandBase()
        {
            _synchronizationContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// Raised when the result of CanExecute may have changed. Handlers run on the context the command
        /// was made on (the UI thread in the program), or at once where there is none.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Tells the command's users to ask CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged();
        }

        protected virtual void OnCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler == null)
            {
                return;
            }

            if (_synchronizationContext != null && _synchronizationContext != SynchronizationContext.Current)
            {
                _synchronizationContext.Post(_ => handler(this, EventArgs.Empty), null);
            }
            else
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises CanExecuteChanged whenever the property the expression reads changes (also when an object
        /// on the way to it is replaced).
        /// </summary>
        protected internal void ObservesPropertyInternal<TType>(Expression<Func<TType>> propertyExpression)
        {
            PropertyObserver.Observe(propertyExpression.Body, RaiseCanExecuteChanged);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(parameter);
        }

        void ICommand.Execute(object parameter)
        {
            Execute(parameter);
        }

        protected abstract bool CanExecute(object parameter);

        protected abstract void Execute(object parameter);
    }
}
