/*
 * Static helpers for Cellula report tables. They turn a stored result file into a pass/fail result
 * and format values, units and enum members as display text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Cellula;
using PRIRONOR.Calralio.Style.Converter;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.CustomerReportXmlGenerators
{
    public static class CellulaTableHelper
    {
        public static ExecutorResult GetExecutorResultFromResultFile(string fullPath)
        {
            var result = ExecutorResult.None;
            var pdkDb = PdkDbUtility.LoadPdkDb(fullPath);
            // Only the first resource in the loaded database is examined; if it is not a Cellula
            // result, the method returns None.
            var resource = ((object[]) pdkDb.resources)[0] as ICellulaResult;
            if (resource != null)
            {
                // Only eStatus_Passed counts as Pass; every other status gives Fail.
                result = resource.overall_status == ECellulaStatus.eStatus_Passed ? ExecutorResult.Pass : ExecutorResult.Fail;
            }
            return result;
        }
        public static string GetMergedValueAndUnitString(double value, ECommonUnit unit)
        {
            // The number uses its default ToString under the current culture, so 2.5 becomes "2.5
            // " followed by the unit's display name.
            return value + " " + GetEnumStringName(unit);
        }

        public static string GetMergedValueAndUnitString(decfloat value, ECommonUnit unit)
        {
            return value + " " + GetEnumStringName(unit);
        }

        public static string GetEnumStringName(Enum enumValue)
        {
            var converter = new EnumToDisplayAttributeConverter();
            
            // Passes "Name" as the converter parameter with the invariant culture and casts the
            // result to string.
            return (string)converter.Convert(enumValue, enumValue.GetType(), "Name", CultureInfo.InvariantCulture);
        }

        public static string GetEnumStringDescription(Enum enumValue)
        {
            // Finds the enum member's field through reflection, by the name ToString returns.
            var fi = enumValue.GetType().GetField(enumValue.ToString());
            var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            // A Description attribute takes precedence; without one, the method falls back to the
            // display name.
            if (attributes.Length > 0)
                return attributes[0].Description;

            return GetEnumStringName(enumValue);
        }
    }
}
