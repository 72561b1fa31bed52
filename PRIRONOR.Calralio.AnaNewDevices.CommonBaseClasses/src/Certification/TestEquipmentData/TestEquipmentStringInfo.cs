/*
 * Holds one test-equipment resistor entry as a pair of strings: a nominal value (CurrentValue) and
 * a certified value (NewValue), both kept in the entry's own unit. Values arrive as strings whose
 * "." is swapped for the current culture's decimal separator, or as records whose decimals are
 * converted into this entry's unit. CheckValue rejects input with more than MaxDecimals decimal
 * places, and XmlValues exports both values converted to ohms with a fixed ohm unit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    /// <summary>
    /// This class holds one string based information of the testequipment.
    /// </summary>
    /// <seealso cref="PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.StringBaseProperty" />
    public abstract class TestEquipmentStringInfo : Data.StringBaseProperty
    {
        /// <summary>
        /// Set in each constructor; the record-based constructor copies it from the source entry.
        /// </summary>
        protected decimal MaxDeviation { get; }

        /// <summary>
        /// Limits decimal places accepted by CheckValue and sets the digits of the default value
        /// and of the ohm export.
        /// </summary>
        protected int MaxDecimals { get; }

        /// <summary>
        /// Gets the nominal value.
        /// </summary>
        /// <value>
        /// The nominal value.
        /// </value>
        public string NominalValue => CurrentValue;

        /// <summary>
        /// Gets the certified value.
        /// </summary>
        /// <value>
        /// The certified value.
        /// </value>
        public string CertifiedValue => NewValue;

        /// <summary>
        /// Gets the unit.
        /// </summary>
        /// <value>
        /// The unit.
        /// </value>
        public EServiceResistorUnit Unit { get; }

        /// <summary>
        /// Worked out from the designation prefix on each read, e.g. a name starting "Pt1000" gives
        /// PT1000, anything unmatched gives Auto.
        /// </summary>
        public EServiceTemperatureType EnumTempertureType => ServiceToolsEnumConverter.GetEServiceTemperatureTypeFromString(PropertyName);

        /// <summary>
        /// A "." becomes the culture's separator, e.g. "10.5" becomes "10,5" under a comma culture,
        /// so the strings parse in the current culture.
        /// </summary>
        public TestEquipmentStringInfo(string propertyName, string nominalValue, string certifiedValue, EServiceResistorUnit unit, decimal maxDeviation, int maxDecimals) : base(propertyName.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), certifiedValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), nominalValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
        {
            MaxDeviation = maxDeviation;
            MaxDecimals = maxDecimals;
            Unit = unit;
            // CurrentValue as set by the base gets the same separator swap.
            CurrentValue = CurrentValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        }

        /// <summary>
        /// Copies the limits and unit from an existing entry, starts with empty values and fills
        /// them from the record.
        /// </summary>
        public TestEquipmentStringInfo(TestEquipmentStringInfo testEquipmentStringInfo, ServiceValuesRecord record) : base(testEquipmentStringInfo.PropertyName, "", "")
        {
            MaxDeviation = testEquipmentStringInfo.MaxDeviation;
            MaxDecimals = testEquipmentStringInfo.MaxDecimals;
            Unit = testEquipmentStringInfo.Unit;
            UpdateValues(record);
        }

        public void UpdateValues(ServiceValuesRecord record)
        {
            // A missing decimal in the record is treated as 0.
            UpdateValues(record.nominal_value.DecimalValue ?? 0, record.certified_value.DecimalValue ?? 0,
                record.unit);
        }

        public void UpdateValues(decimal currentValue, decimal defaultValue, EServiceResistorUnit currentUnit)
        {
            //upd082023
            //the point caused issues with the string.replace replacements
            decimal currentValueConverted = ResistorConverter.ConvertValueToTargetUnit(currentValue, currentUnit, Unit);
            // String interpolation formats with the current culture, so the separator already
            // matches and the value keeps its own decimal places.
            CurrentValue = $@"{currentValueConverted}";

            //upd082023
            //the point caused issues with the string.replace replacements
            decimal defaultValueConverted = ResistorConverter.ConvertValueToTargetUnit(defaultValue, currentUnit, Unit);
            // The default value is fixed to MaxDecimals places, e.g. 10 with MaxDecimals 2 gives
            // "10.00" in the culture's format.
            SetDefaultValue(defaultValueConverted.ToString($@"F{MaxDecimals}"));
        }

        protected override void CheckValue(string value)
        {
            // Byte 2 of the decimal's flags word is its scale on a little-endian machine, e.g.
            // 1.250 has scale 3, so with MaxDecimals 2 the value is rejected.
            var j = BitConverter.GetBytes((decimal.GetBits(GetDecimalValue(value))[3]))[2];
            if (j > MaxDecimals)
            {
                throw new ArgumentException(string.Format(Text.MaxDecimalPlacesAllowed, MaxDecimals));
            }
        }

        public IReadOnlyDictionary<string, object> XmlValues
        {
            get
            {
                // Built anew on each read; both values are exported in ohms, so the unit entry is
                // always Ohm.
                var xmlValues = new Dictionary<string, object>
                                    {
                                        {"resistor_designation", PropertyName},
                                        {"resistor_type", EnumTempertureType},
                                        {"nominal_value", ConvertToOhmsUnit(CurrentValue, Unit)},
                                        {"certified_value", ConvertToOhmsUnit(NewValue, Unit)},
                                        {"unit", EServiceResistorUnit.eServiceResistorUnit_Ohm}
                                    };
                return xmlValues;
            }
        }

        private string ConvertToOhmsUnit(string value, EServiceResistorUnit unit)
        {
            int unitExponent;
            switch (unit)
            {
                case EServiceResistorUnit.eServiceResistorUnit_Ohm:
                    unitExponent = 0;
                    break;
                case EServiceResistorUnit.eServiceResistorUnit_kOhm:
                    unitExponent = 3;
                    break;
                case EServiceResistorUnit.eServiceResistorUnit_MOhm:
                    unitExponent = 6;
                    break;
                default:
                    unitExponent = 0;
                    break;
            }

            // Moving to ohms uses fewer decimals by the unit exponent, e.g. MaxDecimals 3 gives 3
            // digits for Ohm and 0 for kOhm.
            var ohmDecimals = MaxDecimals - unitExponent;
            // Clamped because a format width below zero is invalid, e.g. MOhm with MaxDecimals 3
            // gives -3 and formats with 0 digits.
            if (ohmDecimals < 0)
            {
                ohmDecimals = 0;
            }

            return ResistorConverter.ConvertToOhmsUnit(GetDecimalValue(value), unit).ToString($@"F{ohmDecimals}");
        }
    }
}
