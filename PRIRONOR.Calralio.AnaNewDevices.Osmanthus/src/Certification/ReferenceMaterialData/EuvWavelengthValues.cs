/*
 * Supplies the default rows of the EUV wavelength reference-material table to the
 * WavelengthAccuracyBaseValues base. There are two fixed entries and ten removable wavelength
 * entries, both built in InitializeDefaultValues and handed out through the overridden
 * default-value properties. Both fields stay null until InitializeDefaultValues runs, so those
 * properties return null before then. The table always reports EUV as its compatibility. It counts
 * as visible only while the base's CurrentModelCompatibility is EUV.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    public class EuvWavelengthValues
        : WavelengthAccuracyBaseValues
    {
        #region private members

        /// <summary>
        /// Fixed rows, typed as the concrete ReferenceMaterialValue. They can be returned as
        /// IReadOnlyList&lt;ReferenceMaterialBaseValue&gt; because IReadOnlyList&lt;T&gt; is
        /// covariant.
        /// </summary>
        private IReadOnlyList<ReferenceMaterialValue>  _wavelengthInfosDefaultValues;
        /// <summary>
        /// Removable wavelength rows, returned through RemovableTableValuesDefaultValues by the
        /// same covariance.
        /// </summary>
        private IReadOnlyList<ReferenceMaterialValueWithRange>  _wavelengthValuesDefaultValues;

        #endregion

        #region non-public interface

        protected override IReadOnlyList<ReferenceMaterialBaseValue> TableValuesDefaultValues => _wavelengthInfosDefaultValues;
        protected override IReadOnlyList<ReferenceMaterialBaseValue> RemovableTableValuesDefaultValues => _wavelengthValuesDefaultValues;
        /// <summary>
        /// Equals the count of removable entries built in InitializeDefaultValues, so the default
        /// list already sits at this limit.
        /// </summary>
        protected override int MaxNumberOfRemovableValues =>  10;

        #endregion non-public interface



        #region public interface

        public override string TableTitle => OsmanthusText.ReferenceMaterialEuv;

        /// <summary>
        /// Compares the selection the base currently holds, not this table's fixed
        /// ModelCompatibility. Visibility can therefore change while ModelCompatibility stays EUV.
        /// </summary>
        protected override bool IsTableVisible => CurrentModelCompatibility == EModelCompatibility.EUV;

        public override EModelCompatibility ModelCompatibility => EModelCompatibility.EUV;

        #endregion public interfaces

        #region overridden methods

        /// <summary>
        /// Each call assigns new arrays to both fields, so list instances returned earlier by the
        /// default properties are left unchanged.
        /// </summary>
        protected override void InitializeDefaultValues()
        {
            // Each fixed entry gets a localized label, a lowercase identifier string, a default
            // value passed as text ("3", "0.4"), and an integer that differs per entry (1, 2).
            _wavelengthInfosDefaultValues = new[]
                                            {
                                                new ReferenceMaterialValue(OsmanthusText.SBW                      , "sbw"                    , "3"  , 1),
                                                new ReferenceMaterialValue(OsmanthusText.CalibrationUncertainty    , "calibration_uncertainty", "0.4", 2),
                                            };
            

            // All ten entries share the identifier "reference_values" and the trailing arguments
            // 190, 1000, 2 and true; only the label and default text differ. Each label is
            // string.Format of the WavelengthNumber resource with the entry's position, so entry 3
            // gets that resource text with 3 in its placeholder. The default texts rise from
            // "241.6" to "637.9".
            _wavelengthValuesDefaultValues = new[] 
                                             {
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 1),
                                                                                                           "reference_values",
                                                                                                           "241.6" ,190 ,1000 ,2 ,true),
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 2),
                                                                                                           "reference_values",
                                                                                                           "279.3" ,190 ,1000 ,2 ,true),
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 3),
                                                                                                           "reference_values",
                                                                                                           "288.2" ,190 ,1000 ,2 ,true),
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 4),
                                                                                                           "reference_values",
                                                                                                           "334.1" ,190 ,1000 ,2 ,true),
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 5),
                                                                                                           "reference_values",
                                                                                                           "361.0" ,190 ,1000 ,2 ,true),
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 6),
                                                                                                           "reference_values",
                                                                                                           "418.5" ,190 ,1000 ,2 ,true),
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 7),
                                                                                                           "reference_values",
                                                                                                           "446.3" ,190 ,1000 ,2 ,true),
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 8),
                                                                                                           "reference_values",
                                                                                                           "485.4" ,190 ,1000 ,2 ,true),
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 9),
                                                                                                           "reference_values",
                                                                                                           "536.7" ,190 ,1000 ,2 ,true),
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 10),
                                                                                                           "reference_values",
                                                                                                           "637.9" ,190 ,1000 ,2 ,true)
                                             };
        }

        #endregion
    }
}
