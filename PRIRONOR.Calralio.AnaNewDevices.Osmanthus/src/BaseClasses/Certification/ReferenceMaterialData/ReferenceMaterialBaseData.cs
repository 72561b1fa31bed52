/*
 * Groups the tables of one reference material type under a model compatibility selection. The
 * constructor lets the subclass create the tables, subscribes to them and to the selection, and
 * sets each table's visibility from the initial selection. Changing the selection updates
 * visibility and raises a change named Info_PropertyChanged, the same name that table changes are
 * forwarded under. Loading records selects the compatibility of the first record and gives each
 * record to every table of that record's compatibility.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    /// <summary>
    /// The reference values of one reference material type: a table per model compatibility, of
    /// which those serving the selected ModelCompatibility are shown (and written to the file).
    /// </summary>
    public abstract class ReferenceMaterialBaseData : ObservableObject
    {
        public SingleEnumProperty ModelCompatibility { get; }

        public IReadOnlyList<ReferenceMaterialTable> ReferenceMaterialTable { get; protected set; }

        /// <summary>
        /// Errors count only in visible tables, while unsaved data below counts in every table,
        /// hidden ones included.
        /// </summary>
        public virtual bool HasErrors => ReferenceMaterialTable.Any(x => x.IsVisible && x.HasErrors);

        public virtual bool HasUnsavedData => ModelCompatibility.HasUnsavedData || ReferenceMaterialTable.Any(x => x.HasUnsavedData);

        protected ReferenceMaterialBaseData()
        {
            ModelCompatibility = new SingleEnumProperty(new ModelCompatibilityProperty(OsmanthusText.ModelCompatibility));
            // This virtual call runs before the subclass constructor body, so it can rely only on
            // the subclass's field initializers. It must set ReferenceMaterialTable, or the loop
            // below throws NullReferenceException.
            InitializeTableValues();
            foreach (var table in ReferenceMaterialTable)
            {
                table.PropertyChanged += Info_PropertyChanged;
            }

            ModelCompatibility.PropertyChanged += ModelCompatibility_PropertyChanged;
            // Applies the initial selection, because the handler above fires only on later
            // changes.
            UpdateVisibility();
        }

        protected abstract void InitializeTableValues();

        public virtual void InitializeWithDefaultValues(bool resetValues = false)
        {
            ModelCompatibility.Reset();
            foreach (var table in ReferenceMaterialTable)
            {
                table.InitializeWithDefaultValues(resetValues);
            }
        }

        /// <summary>
        /// Selects the model compatibility of the first record and hands each record to the tables
        /// of its model compatibility.
        /// </summary>
        public virtual void InitializeWithNewValues(IReferenceBaseRecord[] referenceBaseRecord)
        {
            // An empty array changes nothing, not even the selection; a null array throws
            // NullReferenceException.
            if (referenceBaseRecord.Length < 1)
            {
                return;
            }

            // Only the first record decides the selection. For example, records for EVIS then EUV
            // select EVIS, yet the EUV tables still receive the second record.
            ModelCompatibility.NewSelectedValue = referenceBaseRecord[0].model_compatibility;
            foreach (var record in referenceBaseRecord)
            {
                // A table whose compatibility matches no record keeps its current values.
                foreach (var table in ReferenceMaterialTable.Where(x => x.ModelCompatibility == record.model_compatibility))
                {
                    table.InitializeWithNewValues(record);
                }
            }
        }

        public virtual void ResetValues()
        {
            ModelCompatibility.Reset();
            foreach (var table in ReferenceMaterialTable)
            {
                table.ResetValues();
            }
        }

        protected void Info_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Info_PropertyChanged));
        }

        private void ModelCompatibility_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes of the selection are ignored.
            if (e.PropertyName == nameof(SingleEnumProperty.NewSelectedValue))
            {
                UpdateVisibility();
                RaisePropertyChanged(nameof(Info_PropertyChanged));
            }
        }

        private void UpdateVisibility()
        {
            foreach (var table in ReferenceMaterialTable)
            {
                // Unboxes the selected value, so it must be an EModelCompatibility.
                table.UpdateVisibility((EModelCompatibility)ModelCompatibility.NewSelectedValue);
            }
        }
    }
}
