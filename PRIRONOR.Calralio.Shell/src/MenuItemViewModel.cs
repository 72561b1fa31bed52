using System.ComponentModel;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.Shell
{
    /// <summary>
    /// The ViewModel for an IActivity.
    /// </summary>
    /// <typeparam name="T"> The type of the instance currently linked to this viewmodel. Typically one of <see cref="IActivity"/> or <see cref="IExecutable"/>. </typeparam>
    internal class MenuItemViewModel<T> : ObservableObject, IMenuItemViewModel, INotifyPropertyChanged, ILocalized where T : class
    {
        private readonly IExecutor _executor;

        private T _currentInstance;
        private bool _isExecuting;

        /// <summary>
        /// Gets the underlying menu item.
        /// </summary>
        /// <value> The menu item. </value>
        public IItem Item { get; }

        public string Type => Item.Type;

        public string DisplayName => LocalizationManager.Translate(Item.DisplayName);


        public bool IsExecuting
        {
            get => _isExecuting; set
            {
                if (_isExecuting == value)
                    return;

                _isExecuting = value;
                RaisePropertyChanged(nameof(IsExecuting));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuItemViewModel{T}"/> class.
        /// </summary>
        /// <param name="executor"> The executor that this activity viewmodel is for. </param>
        /// <param name="item"> The menu item. </param>
        public MenuItemViewModel(IExecutor executor, IItem item)
        {
            Item = item;
            _executor = executor;

            LocalizationManager.RegisterProperty(this);
        }

        /// <summary>
        /// Only attached between SetIsExecuting and the first change that leaves this item not
        /// executing, when it detaches itself.
        /// </summary>
        private void _executor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IExecutor.CurrentActivity):
                    // Ignored until CurrentInstance is set, because SetIsExecuting clears it and a
                    // comparison against null would end execution too early.
                    if (CurrentInstance == null)
                        return;

                    // The comparison target depends on T: activities compare with CurrentActivity,
                    // executables with CurrentExecutable, any other T never counts as executing.
                    if (typeof(T) == typeof(IActivity))
                    {
                        IsExecuting = _executor.CurrentActivity == CurrentInstance;
                    }
                    else if (typeof(T) == typeof(IExecutable))
                    {
                        IsExecuting = _executor.CurrentExecutable == CurrentInstance;
                    }
                    else
                    {
                        IsExecuting = false;
                    }

                    // Once the instance is no longer current the handler unsubscribes and clears
                    // the instance, so later executor changes are ignored.
                    if (!IsExecuting)
                    {
                        _executor.PropertyChanged -= _executor_PropertyChanged;
                        CurrentInstance = null;
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the current instance and binds state.
        /// </summary>
        public T CurrentInstance
        {
            get => _currentInstance;
            set
            {
                _currentInstance = value;
                // Clearing the instance always clears the executing state; setting one does not
                // set it.
                if (_currentInstance == null)
                {
                    IsExecuting = false;
                }
            }
        }

        /// <summary>
        /// Sets the view model in executing state.
        /// </summary>
        public void SetIsExecuting()
        {
            // The instance is cleared here and must be assigned afterwards for executor changes to
            // have any effect.
            _currentInstance = null;
            _executor.PropertyChanged += _executor_PropertyChanged;
            IsExecuting = true;
        }

        /// <summary>
        /// Sets the view model in not executing state.
        /// </summary>
        public void SetIsNotExecuting()
        {
            IsExecuting = false;
            _currentInstance = null;
            // Removing a handler that was never added does nothing, so this is harmless when not
            // executing.
            _executor.PropertyChanged -= _executor_PropertyChanged;
        }

        public void NotifyLanguageChange() => RaisePropertyChanged(nameof(DisplayName));
    }
}
