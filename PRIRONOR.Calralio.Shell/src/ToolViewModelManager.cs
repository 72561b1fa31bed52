/*
 * Keeps an observable list of view models, one for each tool running in the core, for
 * ToolViewManager to display. It listens to the core's RunningTools collection. Each added tool
 * gets a view model from ViewModelLocator, stored both in a tool-to-view-model dictionary and in
 * ToolViewModels, and each removed tool has its view model taken out of both. CloseViewModel works
 * the other way: it finds the tool behind a view model and stops it, logging any exception instead
 * of rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Shell
{
    /// <summary>
    /// Enumerates tools that have their user interface enabled.
    /// </summary>
    internal class ToolViewModelManager
    {
        private static readonly ILogger Logger = new Logger();

        private readonly ViewModelLocator _viewModelLocator;
        /// <summary>
        /// Maps tools to view models for removal and for CloseViewModel; it holds the tools added
        /// and not yet removed.
        /// </summary>
        private readonly Dictionary<ITool, IViewModel> _viewModelByTool = new Dictionary<ITool, IViewModel>();

        public ToolViewModelManager(ICoreManager core, ViewModelLocator viewModelLocator)
        {
            if (core == null)
                throw new ArgumentNullException(nameof(core));
            if (viewModelLocator == null)
                throw new ArgumentNullException(nameof(viewModelLocator));

            _viewModelLocator = viewModelLocator;

            core.RunningTools.CollectionChanged += StartedTools_CollectionChanged;
        }

        private void StartedTools_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (ITool tool in e.NewItems)
                    {
                        var viewModel = _viewModelLocator.ResolveViewModel(tool);
                        // A tool that is already present makes Add throw ArgumentException before
                        // its view model is listed.
                        _viewModelByTool.Add(tool, viewModel);
                        ToolViewModels.Add(viewModel);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (ITool tool in e.OldItems)
                    {
                        // The indexer throws KeyNotFoundException for a tool that was never added.
                        ToolViewModels.Remove(_viewModelByTool[tool]);
                        _viewModelByTool.Remove(tool);
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                    // Reset is ignored, so clearing RunningTools leaves the view models and
                    // dictionary entries in place.
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Gets or sets the tool view model items.
        /// </summary>
        /// <value> The tool view model items. </value>
        public ObservableCollection<IViewModel> ToolViewModels { get; } = new ObservableCollection<IViewModel>();

        public void CloseViewModel(IViewModel viewModel)
        {
            // A view model not linked to any tool is ignored; this check and the lookup below each
            // scan every entry.
            if (_viewModelByTool.ContainsValue(viewModel))
            {
                var tool = _viewModelByTool.First(item => item.Value == viewModel).Key;

                try
                {
                    // The tool stays in the dictionary here and leaves it only when the core
                    // reports it removed from RunningTools.
                    tool.Stop();
                } 
                catch (Exception ex)
                {
                    Logger.Error("A tool threw an exception during stopping", ex);
                }

            }
        }
    }
}
