/*
 * Holds the photometric accuracy reference table: the bandwidth as the first fixed row, plus a
 * varying set of wavelength rows, each a new PhotometricWavelengthValue copied from a default.
 * Loading a record first trims the rows to one, then adds rows until there is one per wavelength
 * in the record, fills each row and resets the table. Only the bandwidth goes into XmlValues.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    /// <summary>
    /// Photometric accuracy table: the bandwidth and up to one row per default wavelength, each
    /// with its certified absorbance. The EVIS table offers to copy the EUV values.
    /// </summary>
    public abstract class PhotometricAccuracyBaseValues : ReferenceTableWithRemovableValues
    {
        protected override int MaxNumberOfRemovableValues => RemovableTableValuesDefaultValues.Count;

        public override bool ShowCopyButton => ModelCompatibility == EModelCompatibility.EVIS;

        /// <summary>
        /// TableValues[0] is taken as the bandwidth row; the wavelength rows are not written
        /// through this dictionary.
        /// </summary>
        public override IReadOnlyDictionary<string, object> XmlValues => new Dictionary<string, object>
        {
            { "sbw", TableValues[0].NewValue }
        };

        protected override SingleReferenceMaterialValueBaseProperty GetSingleReferenceMaterialValuePropertyForRemovableTable(ReferenceMaterialBaseValue defaultValue)
        {
            // Copies the default so that editing the row leaves the default as it is. A default of
            // any other type fails the cast with InvalidCastException.
            return new SinglePhotometricWavelengthValueProperty(new PhotometricWavelengthValue((PhotometricWavelengthValue)defaultValue));
        }

        /// <summary>
        /// A record of another model compatibility is ignored; otherwise the rows follow the
        /// record's wavelengths.
        /// </summary>
        public override void InitializeWithNewValues(IReferenceBaseRecord referenceBaseRecord)
        {
            // A record of another type throws InvalidCastException here.
            var record = (ReferencePhotometricAccuracyRecord)referenceBaseRecord;
            if (ModelCompatibility != record.model_compatibility)
            {
                return;
            }

            // A missing bandwidth is stored as 0.
            TableValues[0].Property.UpdateValues(record.sbw.DecimalValue ?? 0, true);
            // One row is kept so that the loop below can reuse it for the first wavelength.
            while (RemovableTableValues.Count > 1)
            {
                RemoveWavelength();
            }

            // Null reference values count as none; the one remaining row then keeps its current
            // values.
            var referenceValues = record.reference_values ?? new ReferencePhotometricAccuracyValuesRecord[0];
            for (var i = 0; i < referenceValues.Length; i++)
            {
                // A row is added only when index i has none yet. For example, with three
                // wavelengths, i = 0 reuses the kept row and i = 1 and i = 2 each add a row,
                // giving three rows.
                if (RemovableTableValues.Count <= i)
                {
                    AddWavelength();
                }

                ((PhotometricWavelengthValue)RemovableTableValues[i].Property).InitializeWithNewValues(referenceValues[i]);
            }

            // Runs after all rows are filled, so the reset covers the final set of rows.
            ResetValues();
        }
    }
}
