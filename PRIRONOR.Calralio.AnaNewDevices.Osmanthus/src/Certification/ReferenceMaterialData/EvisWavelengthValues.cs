/*
 * Supplies the EVIS standard's default rows for the wavelength-accuracy reference table, as one of
 * the tables derived from WavelengthAccuracyBaseValues. The base class calls
 * InitializeDefaultValues, which builds two lists: fixed rows for bandwidth and calibration
 * uncertainty, and seven removable wavelength rows limited to 330 to 1000. The overridden list
 * properties pass these lists to the base class, and both return null until that call has run.
 * Visibility follows the shared current model compatibility, so this table appears only while EVIS
 * is selected.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    /// <summary>
    /// Default reference values for the EVIS standard in the wavelength-accuracy test, visible only
    /// for StandardEvisOrg.
    /// </summary>
    public class EvisWavelengthValues
        : WavelengthAccuracyBaseValues
    {
        #region private members

        /// <summary>
        /// Fixed rows that the base class receives through TableValuesDefaultValues: a bandwidth
        /// row with default 4 and a calibration uncertainty row with default 0.4. The field stays
        /// null until InitializeDefaultValues assigns it.
        /// </summary>
        private IReadOnlyList<ReferenceMaterialValue> _wavelengthInfosDefaultValues;

        /// <summary>
        /// Removable certified wavelengths; the user may add rows up to MaxNumberOfRemovableValues.
        /// </summary>
        private IReadOnlyList<ReferenceMaterialValueWithRange> _wavelengthValuesDefaultValues;

        #endregion

        #region non-public interfaces

        /// <summary>
        /// Returns the typed list as a list of the base value type. IReadOnlyList&lt;T&gt; is
        /// covariant, so the ReferenceMaterialValue list is handed over as the same reference, with
        /// no conversion. Any read before InitializeDefaultValues gets null.
        /// </summary>
        protected override IReadOnlyList<ReferenceMaterialBaseValue> TableValuesDefaultValues => _wavelengthInfosDefaultValues;
        /// <summary>
        /// Hands the seven removable wavelength rows to the base class in their declared order.
        /// That count equals MaxNumberOfRemovableValues (7), so a table that still holds every
        /// default row is already at the limit until a row is removed.
        /// </summary>
        protected override IReadOnlyList<ReferenceMaterialBaseValue> RemovableTableValuesDefaultValues => _wavelengthValuesDefaultValues;

        /// <summary>
        /// Equals the seven default EVIS wavelengths, three fewer than EUV because the lines below
        /// 330 are left out.
        /// </summary>
        protected override int MaxNumberOfRemovableValues => 7;

        #endregion non-public interfaces

        #region public interface

        /// <summary>
        /// The EVIS photometric and stray-light tables use the same title text, so the title alone
        /// does not tell which test a table belongs to.
        /// </summary>
        public override string TableTitle => OsmanthusText.ReferenceMaterialEvis;

        /// <summary>
        /// Compares the shared current selection with EVIS on every read, so changing the
        /// compatibility changes visibility without rebuilding the table. For example, while EUV is
        /// selected this returns false, and the EUV table, whose check matches EUV, is the one
        /// shown.
        /// </summary>
        protected override bool IsTableVisible => CurrentModelCompatibility == EModelCompatibility.EVIS;

        /// <summary>
        /// Fixed identity of this table's standard. It must stay equal to the value tested in
        /// IsTableVisible; otherwise the table would be shown under a different standard from the
        /// one it reports.
        /// </summary>
        public override EModelCompatibility ModelCompatibility => EModelCompatibility.EVIS;

        #endregion public interfaces

        #region overridden methods

        /// <summary>
        /// Called by the base class; the lists stay null until it runs.
        /// </summary>
        protected override void InitializeDefaultValues()
        {
            // Bandwidth 4 and calibration uncertainty 0.4; the trailing 1 and 2 differ per row and
            // are passed through unchanged.
            _wavelengthInfosDefaultValues = new[]
                                            {
                                                new ReferenceMaterialValue(OsmanthusText.SBW,
                                                                                                 "sbw", "4", 1),
                                                new ReferenceMaterialValue(
                                                                                                 OsmanthusText
                                                                                                     .CalibrationUncertainty,
                                                                                                 "calibration_uncertainty",
                                                                                                 "0.4", 2),
                                            };

            // These are the EUV wavelengths from 334.1 upward, with the lower limit raised to 330;
            // a value below 330 would fall outside this table's range.
            _wavelengthValuesDefaultValues = new[]
                                             {
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 1),
                                                                                                           "reference_values",
                                                                                                           "334.1", 330, 1000, 2, true),
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 2),
                                                                                                           "reference_values",
                                                                                                           "361.0",330,1000,2,true),
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 3),
                                                                                                           "reference_values",
                                                                                                           "418.5",330,1000,2,true),
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 4),
                                                                                                           "reference_values",
                                                                                                           "446.3",330,1000,2,true),
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 5),
                                                                                                           "reference_values",
                                                                                                           "485.4",330,1000,2,true),
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 6),
                                                                                                           "reference_values",
                                                                                                           "536.7" ,330 ,1000 ,2 ,true),
                                                 new ReferenceMaterialValueWithRange(string.Format(OsmanthusText.WavelengthNumber, 7),
                                                                                                           "reference_values",
                                                                                                           "637.9" ,330 ,1000 ,2 ,true)
                                             };
        }

        #endregion
    }
}
