/*
 * Supplies the default rows of the EVIS photometric reference-material table to the
 * PhotometricAccuracyBaseValues base. There is one fixed SBW entry and five removable
 * PhotometricWavelengthValue entries. Both lists are built in InitializeDefaultValues and are null
 * until it runs. The table always reports EVIS as its compatibility and is visible only while the
 * base's CurrentModelCompatibility is EVIS.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    public class EvisPhotometricValues
        : PhotometricAccuracyBaseValues
    {
        #region private members

        private IReadOnlyList<ReferenceMaterialValue>  _photometricInfoDefaultValues;
        private IReadOnlyList<PhotometricWavelengthValue>  _photometricWavelengthDefaultValues;

        #endregion

        #region non-public interface

        protected override IReadOnlyList<ReferenceMaterialBaseValue> TableValuesDefaultValues => _photometricInfoDefaultValues;
        /// <summary>
        /// Unlike the EUV wavelength table, there is no MaxNumberOfRemovableValues override here,
        /// so the limit on removable rows comes from the base class.
        /// </summary>
        protected override IReadOnlyList<ReferenceMaterialBaseValue> RemovableTableValuesDefaultValues => _photometricWavelengthDefaultValues;

        #endregion non-public interface



        #region public interface

        public override string TableTitle => OsmanthusText.ReferenceMaterialEvis;

        /// <summary>
        /// Follows the base's current selection, not the fixed ModelCompatibility below.
        /// </summary>
        protected override bool IsTableVisible => CurrentModelCompatibility == EModelCompatibility.EVIS;

        public override EModelCompatibility ModelCompatibility => EModelCompatibility.EVIS;

        #endregion public interfaces

        #region overridden methods

        protected override void InitializeDefaultValues()
        {
            // A single fixed entry with default text "4". PhotometricAccuracyData.CopyEuvValues
            // writes into index 0 of this table's TableValues.
            _photometricInfoDefaultValues = new[]
                                            {
                                                new ReferenceMaterialValue(OsmanthusText.SBW, "sbw", "4", 1),
                                            };
            

            // All five entries share the identifier "reference_values" and the arguments 330,
            // 1000, 1, 4 and true. Labels are WavelengthNumber formatted with 1 to 5, and the
            // default texts rise from "440.1" to "635.1". PhotometricAccuracyData.CopyEuvValues
            // calls AddWavelength on this table when the EUV table holds more rows.
            _photometricWavelengthDefaultValues = new[] 
                                                  {
                                                      new PhotometricWavelengthValue(string.Format(OsmanthusText.WavelengthNumber, 1),
                                                                                     "reference_values",
                                                                                     "440.1",330,1000,1,4,true),
                                                      new PhotometricWavelengthValue(string.Format(OsmanthusText.WavelengthNumber, 2),
                                                                                     "reference_values",
                                                                                     "465.5",330,1000,1,4,true),
                                                      new PhotometricWavelengthValue(string.Format(OsmanthusText.WavelengthNumber, 3),
                                                                                     "reference_values",
                                                                                     "546.1",330,1000,1,4,true),
                                                      new PhotometricWavelengthValue(string.Format(OsmanthusText.WavelengthNumber, 4),
                                                                                     "reference_values",
                                                                                     "590.6",330,1000,1,4,true),
                                                      new PhotometricWavelengthValue(string.Format(OsmanthusText.WavelengthNumber, 5),
                                                                                     "reference_values",
                                                                                     "635.1", 330, 1000, 1, 4, true)
                                                  };
        }

        #endregion
    }
}
