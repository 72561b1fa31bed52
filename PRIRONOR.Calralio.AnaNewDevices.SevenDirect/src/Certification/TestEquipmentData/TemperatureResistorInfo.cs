/*
 * Describes one temperature resistor entry and restricts accepted values to a band around its
 * nominal value. Besides the full constructor, it offers a record-based constructor handed
 * straight to the base and a copy constructor that rebuilds an entry from another's six settings.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.TestEquipmentData
{
    public class TemperatureResistorInfo : TestEquipmentStringInfo
    {
        public TemperatureResistorInfo(
            string propertyName,
            string nominalValue,
            string certifiedValue,
            EServiceResistorUnit unit,
            decimal maxDeviation,
            int maxDecimals) :
            base(propertyName, nominalValue, certifiedValue, unit, maxDeviation, maxDecimals)
        {
        }

        public TemperatureResistorInfo(TestEquipmentStringInfo testEquipmentStringInfo, ServiceValuesRecord record) : base(testEquipmentStringInfo, record)
        {
        }

        public TemperatureResistorInfo(TemperatureResistorInfo temperatureResistorInfo) : this(
            temperatureResistorInfo.PropertyName,
            temperatureResistorInfo.NominalValue,
            temperatureResistorInfo.CertifiedValue,
            temperatureResistorInfo.Unit,
            temperatureResistorInfo.MaxDeviation,
            temperatureResistorInfo.MaxDecimals)
        {
        }

        /// <summary>
        /// Base validation runs first; then the value must lie within nominal ± MaxDeviation,
        /// inclusive. For the Pt1000 50 °C entry, nominal 1.193970 with deviation 0.01 gives a
        /// range of 1.18397 to 1.20397, so 1.2100 throws ArgumentException.
        /// </summary>
        protected override void CheckValue(string value)
        {
            base.CheckValue(value);

            decimal newValue = GetDecimalValue(value);
            decimal nominalValue = GetDecimalValue(NominalValue);
            decimal minValue = nominalValue - MaxDeviation;
            decimal maxValue = nominalValue + MaxDeviation;

            if (newValue < minValue || newValue > maxValue)
            {
                throw new ArgumentException(Text.ArgumentExceptionNotWithinExpectedRange);
            }
        }
    }
}
