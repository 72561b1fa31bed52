/*
 * Turns an enum value into display text by asking the shared display-attribute converter for its
 * Name, and falls back to the plain enum member name whenever the converter throws.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using PRIRONOR.Calralio.Style.Converter;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses
{
    public static class CommonBaseUtilities
    {
        public static string GetEnumStringName(Enum enumValue)
        {
            var converter = new EnumToDisplayAttributeConverter();
            try
            {
                return (string)converter.Convert(enumValue, enumValue.GetType(), "Name", CultureInfo.InvariantCulture);
            }
            catch
            {
                return enumValue.ToString();
            }
        }
    }
}
