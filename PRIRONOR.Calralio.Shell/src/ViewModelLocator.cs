using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Core;

namespace PRIRONOR.Calralio.Shell
{
	/// <summary>
	/// Helper class that locates matching view-model to a specific model.
	/// </summary>
	internal class ViewModelLocator
	{
		private readonly ICoreManager _core;
		/// <summary>
		/// View-models are cached per model instance, so the same model maps to the same view-model
		/// until the cache is cleared.
		/// </summary>
		private readonly Dictionary<IModel, IViewModel> _viewModels = new Dictionary<IModel, IViewModel>();

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewModelLocator"/> class.
		/// </summary>
		/// <param name="core">The core instance.</param>
		public ViewModelLocator(ICoreManager core)
		{
			_core = core;
		}

		/// <summary>
		/// Resolves the corresponding view-model instance of a model.
		/// </summary>
		/// <param name="model">The model that should be representated by the view-model.</param>
		/// <returns>The view-model instance.</returns>
		/// <exception cref="ArgumentNullException">Thrown when the <paramref name="model"/> parameter is null.</exception>
		/// <exception cref="InvalidOperationException">Thrown if the model is neither a tool nor an activity instance.</exception>
		public IViewModel ResolveViewModel([NotNull] IModel model)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}

			string modelTypeName = model.GetType().FullName;

			if (string.IsNullOrEmpty(modelTypeName))
			{
				throw new ArgumentException();
			}

			if (_viewModels.ContainsKey(model))
			{
				IViewModel viewModel = _viewModels[model];

				// Re-resolving a cached connect activity drops every other cached view-model and
				// keeps only this entry.
				if (modelTypeName == typeof(ConnectActivity).FullName)
				{
					_viewModels.Clear();
					_viewModels.Add(model, viewModel);
				}

				return viewModel;
			}
			
			// e.g. "A.FooActivity" becomes "A.FooActivityViewModel"; ViewLocator later strips
			// "Model" to find "A.FooActivityView".
			string viewModelTypeName = modelTypeName + "ViewModel";
			
			string type;
			// IActivity is checked first, so a model implementing both interfaces is treated as an
			// activity.
			if (model is IActivity)
			{
				type = @"activity";
			}
			else if (model is ITool)
			{
				type = @"tool";
			}
			else
			{
				throw new InvalidOperationException();
			}

			IViewModel viewModel2 = _core.RetrieveInstance<IViewModel>(viewModelTypeName, type, model);

			_viewModels.Add(model, viewModel2);

			return viewModel2;
		}
	}
}
