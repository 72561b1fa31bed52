/*
 * Keeps a reference material table with a variable-length list of wavelength rows alongside the
 * base table's values. Rows are built from the defaults list at the position they will take,
 * appended at the end and removed only from the end, up to MaxNumberOfRemovableValues. Row
 * PropertyChanged events and the collection's CollectionChanged events refresh both commands, and
 * collection changes also raise NumberOfWavelengths.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
	public abstract class ReferenceTableWithRemovableValues : ReferenceMaterialTable
	{
		protected abstract IReadOnlyList<ReferenceMaterialBaseValue> RemovableTableValuesDefaultValues { get; }
		protected abstract int MaxNumberOfRemovableValues { get; }
		
		public ObservableCollection<SingleReferenceMaterialValueBaseProperty> RemovableTableValues { get; private set; }

		/// <summary>
		/// Only visible rows count toward errors, while unsaved data in any row counts whether
		/// visible or not.
		/// </summary>
		public override bool HasErrors => base.HasErrors || RemovableTableValues.Any(x => x.IsVisible && x.HasErrors);
		public override bool HasUnsavedData => base.HasUnsavedData || RemovableTableValues.Any(x => x.HasUnsavedData);

		public virtual bool ShowCopyButton => false;
		public int NumberOfWavelengths => RemovableTableValues.Count;
		public int LastWavelengthIndex => RemovableTableValues.Count - 1;
		/// <summary>
		/// Equals Count, so with two rows the next row takes defaults[2].
		/// </summary>
		public int NewWavelengthIndex => LastWavelengthIndex + 1;

		public DelegateCommand AddWavelengthCommand { get; }
		public DelegateCommand RemoveWavelengthCommand { get; }

		/// <summary>
		/// Initialize reads RemovableTableValues and creates an empty collection if InitializeData
		/// has not assigned one, which it does only when the defaults list is non-empty.
		/// </summary>
		public ReferenceTableWithRemovableValues()
		{
			this.AddWavelengthCommand = new DelegateCommand(AddWavelength, CanAddWavelength);
			this.RemoveWavelengthCommand = new DelegateCommand(RemoveWavelength);

			Initialize();
		}

		private void Initialize()
		{
			// The CollectionChanged handler attaches to whichever collection the property holds at
			// this point.
			this.RemovableTableValues = this.RemovableTableValues ?? new ObservableCollection<SingleReferenceMaterialValueBaseProperty>();
			foreach (var wavelength in RemovableTableValues)
			{
				wavelength.PropertyChanged += Info_PropertyChanged;
			}

			this.RemovableTableValues.CollectionChanged += RemovableTableValuesOnCollectionChanged;
		}

		private void RemovableTableValuesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			RaisePropertyChanged(nameof(NumberOfWavelengths));
			AddWavelengthCommand.RaiseCanExecuteChanged();
			RemoveWavelengthCommand.RaiseCanExecuteChanged();
		}

		protected override void InitializeData()
		{
			base.InitializeData();

			// With no defaults the collection is not created here.
			if (this.RemovableTableValuesDefaultValues.Count > 0)
			{
				this.RemovableTableValues = new ObservableCollection<SingleReferenceMaterialValueBaseProperty>();
				AddWavelength();
			}
		}

		protected virtual SingleReferenceMaterialValueBaseProperty GetSingleReferenceMaterialValuePropertyForRemovableTable(ReferenceMaterialBaseValue defaultValue)
		{
			// Throws InvalidCastException unless the default is a ReferenceMaterialValueWithRange.
			return new SingleReferenceMaterialValueProperty(new ReferenceMaterialValueWithRange((ReferenceMaterialValueWithRange)defaultValue));
		}

		public override void InitializeWithDefaultValues(bool resetValues = false)
		{
			// Trims to a single row, removing from the end, before the first row is reset.
			while (RemovableTableValues.Count > 1)
			{
				RemoveWavelength();
			}

			var nextdefaultValue = RemovableTableValuesDefaultValues.First();
			// Needs at least one row and one default, since First throws on an empty sequence;
			// decimal.Parse throws if DefaultValue is not a number in the current culture.
			RemovableTableValues.First().Property.UpdateValues(decimal.Parse(nextdefaultValue.DefaultValue), nextdefaultValue.IsVisible);

			base.InitializeWithDefaultValues(resetValues);
		}

		protected override void Info_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.Info_PropertyChanged(sender, e);

			// A row change can change which actions are allowed, so both commands re-query.
			AddWavelengthCommand.RaiseCanExecuteChanged();
			RemoveWavelengthCommand.RaiseCanExecuteChanged();
		}

		public override void ResetValues()
		{
			base.ResetValues();

			// Resets each row's contents but keeps the row count.
			foreach (var wavelength in RemovableTableValues)
			{
				wavelength.Reset();
			}
		}

		public bool CanAddWavelength()
		{
			return NumberOfWavelengths < MaxNumberOfRemovableValues;
		}

		public bool CanRemoveWavelength(string id)
		{
			var index = Array.FindIndex(RemovableTableValues.ToArray(), x => x.Id == id);
			// Only the last row is removable, and never row 0: with three rows only index 2
			// passes, a lone row fails, and an unknown id gives -1 and fails.
			return index > 0 && index == NumberOfWavelengths - 1;
		}

		public void AddWavelength()
		{
			// The defaults list needs an entry at NewWavelengthIndex, or indexing it fails.
			this.RemovableTableValues.Add(GetSingleReferenceMaterialValuePropertyForRemovableTable(this.RemovableTableValuesDefaultValues[NewWavelengthIndex]));
			RemovableTableValues[LastWavelengthIndex].PropertyChanged += Info_PropertyChanged;
		}

		public void RemoveWavelength()
		{
			if (RemovableTableValues.Any())
			{
				// Unsubscribes before removal so the detached row no longer triggers command
				// refreshes; an empty collection is left unchanged.
				RemovableTableValues[LastWavelengthIndex].PropertyChanged -= Info_PropertyChanged;
				this.RemovableTableValues.RemoveAt(LastWavelengthIndex);
			}
		}

		public override void UpdateVisibility(EModelCompatibility modelCompatibility)
		{
			base.UpdateVisibility(modelCompatibility);
			// Tells bindings to re-read ShowCopyButton, which a derived class may compute.
			RaisePropertyChanged(nameof(ShowCopyButton));
		}
	}
}
