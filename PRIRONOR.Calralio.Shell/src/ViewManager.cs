/*
 * Swaps the view in the shell's activity area whenever ShellViewModel reports a new
 * CurrentActivityViewModel. The view is resolved through ViewLocator and placed in the given
 * ContentControl with no data context. Its data context is attached only after the view has
 * loaded.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Shell
{
    /// <summary>
    /// The view manager manages the view in response to changes in the view model.
    /// </summary>
    internal class ViewManager
    {
        private readonly ShellViewModel _shellViewModel;
        private readonly ViewLocator _viewLocator;
        private readonly ContentControl _activityControl;

        public ViewManager(
            ShellViewModel shellViewModel,
            ViewLocator viewLocator,
            ContentControl activityControl)
        {
            _shellViewModel = shellViewModel;
            _viewLocator = viewLocator;
            _activityControl = activityControl;

            _shellViewModel.PropertyChanged += ShellViewModelPropertyChanged;
        }

        private void ShellViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ShellViewModel.CurrentActivityViewModel))
            {
                // Clearing first means a null view model leaves the area empty.
                _activityControl.Content = null;
                if (_shellViewModel.CurrentActivityViewModel != null)
                {
                    var viewModel = _shellViewModel.CurrentActivityViewModel;
                    var view = _viewLocator.ResolveView(viewModel);

                    // Setting null explicitly stops the view from inheriting the ContentControl's
                    // data context before it loads.
                    view.DataContext = null;
                    _activityControl.Content = view;

                    // Giving binding a chance to be resolved
                    view.Loaded += delegate { view.DataContext = viewModel; };
                }
            }
        }
    }
}
