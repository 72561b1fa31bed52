using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    public abstract class WavelengthAccuracyBaseValues : ReferenceTableWithRemovableValues
    {

        #region Methods

        /// <summary>
        /// Loads a wavelength-accuracy record into the table: sbw goes to row 0, calibration
        /// uncertainty to row 1, and each reference wavelength to its own removable row. A record
        /// of any other type throws InvalidCastException.
        /// </summary>
        public override void InitializeWithNewValues(CommonBaseClasses.PdkDb.Data.Osmanthus.IReferenceBaseRecord referenceBaseRecord)
        {
            var record = (CommonBaseClasses.PdkDb.Data.Osmanthus.ReferenceWavelengthAccuracyRecord)referenceBaseRecord;
            var referenceValues = record.reference_values;

            // If the record's model compatibility differs from this table's, the method returns
            // without changing or resetting anything.
            if (ModelCompatibility != record.model_compatibility)
                return;

            ((ReferenceMaterialBaseValue)TableValues[0].Property).UpdateValues(record.sbw.DecimalValue ?? 0, true);
            ((ReferenceMaterialBaseValue)TableValues[1].Property).UpdateValues(record.calibration_uncertainty.DecimalValue ?? 0, true);

            // Trims the table to a single removable row. This relies on RemoveWavelength shrinking
            // RemovableTableValues; otherwise the loop never ends.
            while (RemovableTableValues.Count > 1)
            {
                RemoveWavelength();
            }
            // Example: a record with 3 values and 1 remaining row. At i=0 the existing row is
            // reused; at i=1 and i=2 a row is added, on the assumption that AddWavelength appends
            // one. If the record has no values, the single leftover row keeps its earlier value.
            // Null decimals are stored as 0.
            for (var i = 0; i < referenceValues.Length; i++)
            {
                if (RemovableTableValues.Count <= i)
                {
                    AddWavelength();
                }

                ((ReferenceMaterialValueWithRange)RemovableTableValues[i].Property).UpdateValues(referenceValues[i].DecimalValue ?? 0, true);
            }

            // Resetting happens only after every row has been filled.
            ResetValues();
        }


        /// <summary>
        /// Only sbw and calibration_uncertainty are emitted. The removable wavelength rows are not
        /// part of this dictionary.
        /// </summary>
        public override IReadOnlyDictionary<string, object> XmlValues
        {
            get
            {
                return new Dictionary<string, object> {
                    { "sbw", TableValues[0].NewValue},
                    { "calibration_uncertainty", TableValues[1].NewValue}
                };
            }
        }
        #endregion
    }
}
