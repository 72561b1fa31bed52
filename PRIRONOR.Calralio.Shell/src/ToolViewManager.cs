/*
 * Mirrors ToolViewModelManager's collection of tool view models as windows owned by the main
 * window. Each added view model has its view resolved through ViewLocator, wrapped in a
 * ToolWindow, shown, and recorded in a dictionary keyed by view model. Removing a view model
 * closes its window and forgets it. When a view unloads, for example because the user closed its
 * window, the view model is dropped from the dictionary and the model manager is asked to close
 * it, which stops the tool behind it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Shell
{
    /// <summary>
    /// Manages window tools,
    /// </summary>
    internal class ToolViewManager
    {
        private readonly ToolViewModelManager _modelManager;
        private readonly ViewLocator _viewLocator;
        /// <summary>
        /// Lets a removed view model close the right window; entries leave it either on collection
        /// removal or on view unload.
        /// </summary>
        private readonly Dictionary<IViewModel, Window> _windowByViewModel = new Dictionary<IViewModel, Window>();

        public ToolViewManager(ToolViewModelManager modelManager, ViewLocator viewLocator)
        {
            _modelManager = modelManager;
            _viewLocator = viewLocator;
            modelManager.ToolViewModels.CollectionChanged += ToolViewModels_CollectionChanged;
        }

        private void ToolViewModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IViewModel viewModel in e.NewItems)
                    {
                        var view = _viewLocator.ResolveView(viewModel);
                        var mainWindow = Application.Current.MainWindow;
                        var window = new ToolWindow()
                        {
                            Content = view,
                            DataContext = viewModel,
                            Owner = mainWindow,
                            Title = viewModel.Name
                        };
                        // Unloaded sends a window the user closed back to the model manager. The
                        // handler reads the view model from the view's DataContext, which the view
                        // inherits from the window.
                        view.Unloaded += View_Unloaded;
                        window.SizeToContent = SizeToContent.WidthAndHeight;

                        window.Show();

                        // Add throws ArgumentException for a view model already tracked, after its
                        // window has been shown.
                        _windowByViewModel.Add(viewModel, window);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (IViewModel viewModel in e.OldItems)
                    {
                        // A view model whose view already unloaded is no longer tracked, so its
                        // window is not closed a second time.
                        if (_windowByViewModel.ContainsKey(viewModel))
                        {
                            _windowByViewModel[viewModel].Close();
                            _windowByViewModel.Remove(viewModel);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                // Reset is ignored, so clearing the collection leaves existing windows open and
                // tracked.
                case NotifyCollectionChangedAction.Reset:
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            var userControl = (UserControl)sender;
            // The handler detaches itself so it runs at most once per view.
            userControl.Unloaded -= View_Unloaded;
            var viewModel = (IViewModel)userControl.DataContext;
            _windowByViewModel.Remove(viewModel);

            // If stopping the tool leads to its removal from the model manager's collection, the
            // Remove branch above finds no entry, because the entry was removed just before this
            // call.
            _modelManager.CloseViewModel(viewModel);
        }
    }
}
