using System;
using System.Collections.Generic;
using System.Windows.Controls;
using PRIRONOR.Calralio.Core;

namespace PRIRONOR.Calralio.Shell
{
	/// <summary>
	/// Class that offers the capability to retrieve the view for a definite view-model type.
	/// </summary>
	internal class ViewLocator
	{
		/// <summary>
		/// Views are cached per view-model instance, so resolving the same view-model again returns
		/// the same control.
		/// </summary>
		private readonly ICoreManager _core;
		private readonly Dictionary<IViewModel, Control> _views = new Dictionary<IViewModel, Control>();

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewLocator"/> class.
		/// </summary>
		/// <param name="core">The core instance.</param>
		public ViewLocator(ICoreManager core)
		{
			_core = core;
		}

		/// <summary>
		/// Resolves the appropriate view for an view-model instance.
		/// </summary>
		/// <param name="viewModel">Instance of the desired view-model.</param>
		/// <returns>The WPF view-element.</returns>
		/// <exception cref="ArgumentException">Throw if the view-model name does not end with 'ViewModel'.</exception>
		/// <exception cref="ArgumentNullException">Throw if the view-model parameter is null.</exception>
		public Control ResolveView(IViewModel viewModel)
		{
			if (viewModel == null)
			{
				throw new ArgumentNullException("viewModel");
			}

			var fullTypeName = viewModel.GetType().FullName;
			if (fullTypeName == null || fullTypeName.EndsWith("ViewModel") == false)
			{
				throw new ArgumentException("ViewModel name is expected to end with 'ViewModel'");
			}

			// Resolving the connect activity's view-model empties the cache, so every view-model
			// resolved afterwards, including this one, gets a newly created view.
			if (fullTypeName == typeof(ConnectActivityViewModel).FullName)
			{
				_views.Clear();
			}

			if (_views.ContainsKey(viewModel))
			{
				return _views[viewModel];
			}

			// Strips the 5 characters of "Model", e.g. "A.FooViewModel" becomes "A.FooView".
			var viewName = fullTypeName.Substring(0, fullTypeName.Length - "Model".Length); // remove 'Model'
			var view = _core.RetrieveInstance<Control>(viewName);

			_views.Add(viewModel, view);

			return view;
		}
	}
}
