// Stand-in for Prism's DelegateCommand<T> (Prism.Commands): an ICommand that runs a delegate with the
// command parameter. Written from this project's callers; needs no WPF.
using System;
using System.Linq.Expressions;

namespace Prism.Commands
{
    /// <summary>
    /// A command that calls an action with its parameter, allowed while an optional condition holds.
    /// </summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, _ => true)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute(T parameter)
        {
            _executeMethod(parameter);
        }

        public bool CanExecute(T parameter)
        {
            return _canExecuteMethod(parameter);
        }

        /// <summary>
        /// Raises CanExecuteChanged whenever the given property changes.
        /// </summary>
        public DelegateCommand<T> ObservesProperty<TType>(Expression<Func<TType>> propertyExpression)
        {
            ObservesPropertyInternal(propertyExpression);
            return this;
        }

        protected override void Execute(object parameter)
        {
            Execute(parameter == null ? default(T) : (T)parameter);
        }

        protected override bool CanExecute(object parameter)
        {
            return CanExecute(parameter == null ? default(T) : (T)parameter);
        }
    }
}
