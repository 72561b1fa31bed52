/*
 * Turns one sensor test output record, or its eleven separate fields, into seven read-only display
 * strings for a certificate results table. Test type and temperature type become the Name from
 * their enum display attributes. The four value/unit pairs (theory, applied, measured, tolerance)
 * each become one "value unit" string. The pass flag becomes translated True or False text. The
 * record constructor passes its fields straight to the field constructor in that order, and every
 * column is fixed once construction ends.
 */
#region using

using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Style;
using PRIRONOR.Calralio.Style.Converter;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.DataManager
{
    public class CertificateTestResultItem : ObservableObject
    {
        #region construction

        /// <summary>
        /// Parameters 3 to 10 are value/unit pairs that fill Column3 to Column6 in order, so param3
        /// and param4 become Column3, and param9 and param10 become Column6.
        /// </summary>
        public CertificateTestResultItem(
            EServiceSensorTestType paramTestType,
            EServiceTemperatureType paramTempType,
            decfloat param3,
            ECommonUnit param4,
            decfloat param5,
            ECommonUnit param6,
            decfloat param7,
            ECommonUnit param8,
            decfloat param9,
            ECommonUnit param10,
            bool paramResult)
        {
            var enumConv = new EnumToDisplayAttributeConverter();
            // The converter is asked for the "Name" of the enum's display attribute under the
            // invariant culture, so these two columns do not follow the UI language.
            var sensorTestType = enumConv.Convert(paramTestType, typeof(EServiceSensorTestType), "Name", CultureInfo.InvariantCulture);
            var tempType = enumConv.Convert(paramTempType, typeof(EServiceTemperatureType), "Name", CultureInfo.InvariantCulture);

            // A null result from the converter becomes an empty column rather than a null string.
            Column1 = sensorTestType != null ? sensorTestType.ToString() : "";
            Column2 = tempType != null ? tempType.ToString() : "";

            Column3 = GetMergedValueAndUnitString(param3, param4);
            Column4 = GetMergedValueAndUnitString(param5, param6);
            Column5 = GetMergedValueAndUnitString(param7, param8);
            Column6 = GetMergedValueAndUnitString(param9, param10);

            // Unlike the enum columns, the result text goes through the localization manager, so
            // it appears in the current UI language.
            Column7 = paramResult ? LocalizationManager.Translate(Text.True) : LocalizationManager.Translate(Text.False);
        }

        /// <summary>
        /// Maps the record's fields onto the positional parameters, so reordering either list
        /// silently swaps the table columns.
        /// </summary>
        public CertificateTestResultItem(SensorTestOutputRecord paramRecord) : this(
            paramRecord.test_type,
            paramRecord.temperature_type,
            paramRecord.theory_value,
            paramRecord.theory_unit,
            paramRecord.applied_value,
            paramRecord.applied_unit,
            paramRecord.measured_value,
            paramRecord.measured_unit,
            paramRecord.tolerance,
            paramRecord.tolerance_unit,
            paramRecord.result)
        {
        }

        #endregion

        #region public interface

        public string Column1 { get; }

        public string Column2 { get; }

        public string Column3 { get; }

        public string Column4 { get; }

        public string Column5 { get; }

        public string Column6 { get; }

        public string Column7 { get; }
        #endregion

        #region implementation

        /// <summary>
        /// Joins the value's own string form, a space and the unit's display Name. For example,
        /// 12.5 gives "12.5 " followed by that name. If the converter returns null, the
        /// concatenation treats it as empty and the string ends with the space.
        /// </summary>
        private static string GetMergedValueAndUnitString(decfloat value, ECommonUnit unit)
        {
            var enumConv = new EnumToDisplayAttributeConverter();
            return value + " " + enumConv.Convert(unit, typeof(ECommonUnit), "Name", CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
