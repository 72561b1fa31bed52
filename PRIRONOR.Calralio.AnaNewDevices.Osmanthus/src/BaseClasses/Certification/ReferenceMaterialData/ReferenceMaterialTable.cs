/*
 * Builds the rows of one table when the table is created: the subclass supplies the defaults, each
 * default is copied into a row, and every row change is forwarded as a table change named
 * Info_PropertyChanged. Rows can be set back to their defaults or reset. Visibility follows the
 * selected model compatibility through IsTableVisible, which UpdateVisibility reads after storing
 * CurrentModelCompatibility.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    /// <summary>
    /// The certified values of a reference material for one model compatibility. The rows are
    /// copies of TableValuesDefaultValues, made when the table is created; the table is shown
    /// while the selected model compatibility is one it serves (IsTableVisible).
    /// </summary>
    public abstract class ReferenceMaterialTable : ObservableObject
    {
        private bool _isVisible;

        protected abstract IReadOnlyList<ReferenceMaterialBaseValue> TableValuesDefaultValues { get; }

        protected abstract bool IsTableVisible { get; }

        protected EModelCompatibility CurrentModelCompatibility { get; private set; }

        public abstract string TableTitle { get; }

        public abstract EModelCompatibility ModelCompatibility { get; }

        public abstract IReadOnlyDictionary<string, object> XmlValues { get; }

        public IReadOnlyList<SingleReferenceMaterialValueBaseProperty> TableValues { get; private set; }

        public bool IsVisible
        {
            get => _isVisible;
            private set
            {
                if (value != _isVisible)
                {
                    _isVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Errors in hidden rows are ignored.
        /// </summary>
        public virtual bool HasErrors => TableValues.Any(x => x.IsVisible && x.HasErrors);

        public virtual bool HasUnsavedData => TableValues.Any(x => x.HasUnsavedData);

        protected ReferenceMaterialTable()
        {
            // This is a virtual call from the constructor, so overrides run before the subclass
            // constructor body.
            InitializeData();
        }

        protected abstract void InitializeDefaultValues();

        public abstract void InitializeWithNewValues(IReferenceBaseRecord referenceBaseRecord);

        protected virtual void InitializeData()
        {
            // Must fill TableValuesDefaultValues before the copy below reads it.
            InitializeDefaultValues();
            // TableValues is set only here, so it holds exactly one row per default, in the same
            // order.
            TableValues = TableValuesDefaultValues.Select(GetSingleReferenceMaterialValueProperty).ToList();
            foreach (var value in TableValues)
            {
                value.PropertyChanged += Info_PropertyChanged;
            }
        }

        /// <summary>
        /// A row for the default value: a copy of it, so that editing the row leaves the default as
        /// it is.
        /// </summary>
        protected virtual SingleReferenceMaterialValueBaseProperty GetSingleReferenceMaterialValueProperty(ReferenceMaterialBaseValue defaultValue)
        {
            // Cases are tried from top to bottom, and each pattern also matches subtypes, so a
            // more specific type must stay above any type it derives from.
            switch (defaultValue)
            {
                case ReferenceMaterialValueWithFixedDecimal value:
                    return new SingleReferenceMaterialValueProperty(new ReferenceMaterialValueWithFixedDecimal(value));
                case ReferenceMaterialValueWithRange value:
                    return new SingleReferenceMaterialValueProperty(new ReferenceMaterialValueWithRange(value));
                case ReferenceMaterialValue value:
                    return new SingleReferenceMaterialValueProperty(new ReferenceMaterialValue(value));
                default:
                    // Any other type is wrapped as it is, not copied, so editing that row changes
                    // the default object itself.
                    return new SingleReferenceMaterialValueProperty(defaultValue);
            }
        }

        public virtual void InitializeWithDefaultValues(bool resetValues = false)
        {
            // Rows and defaults are paired by index, which holds while TableValuesDefaultValues
            // returns the list the rows were made from.
            for (var i = 0; i < TableValues.Count; i++)
            {
                TableValues[i].Property.UpdateValues(TableValuesDefaultValues[i].DefaultValue, TableValuesDefaultValues[i].IsVisible);
                if (resetValues)
                {
                    TableValues[i].Reset();
                }
            }
        }

        public virtual void ResetValues()
        {
            foreach (var value in TableValues)
            {
                value.Reset();
            }
        }

        public virtual void UpdateVisibility(EModelCompatibility modelCompatibility)
        {
            // Stored first because IsTableVisible is read on the next line and may depend on it.
            CurrentModelCompatibility = modelCompatibility;
            // IsVisible raises a change only when its value differs.
            IsVisible = IsTableVisible;
        }

        protected virtual void Info_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Info_PropertyChanged));
        }
    }
}
