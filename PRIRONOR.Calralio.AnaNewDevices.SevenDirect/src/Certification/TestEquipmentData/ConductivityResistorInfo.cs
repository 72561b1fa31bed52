/*
 * Describes one conductivity resistor entry and limits the values it accepts to a band around its
 * nominal value. The copy constructor rebuilds an entry from another's six settings, which lets
 * the data table keep its defaults apart from the edited copies.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.TestEquipmentData
{
    public class ConductivityResistorInfo : TestEquipmentStringInfo
    {
        public ConductivityResistorInfo(
            string propertyName,
            string nominalValue,
            string certifiedValue,
            EServiceResistorUnit unit,
            decimal maxDeviation,
            int maxDecimals) :
            base(propertyName, nominalValue, certifiedValue, unit, maxDeviation, maxDecimals)
        {
        }

        public ConductivityResistorInfo(TestEquipmentStringInfo testEquipmentStringInfo, ServiceValuesRecord record) : base(testEquipmentStringInfo, record)
        {
        }

        public ConductivityResistorInfo(ConductivityResistorInfo conductivityResistorInfo) : this(
            conductivityResistorInfo.PropertyName,
            conductivityResistorInfo.NominalValue,
            conductivityResistorInfo.CertifiedValue,
            conductivityResistorInfo.Unit,
            conductivityResistorInfo.MaxDeviation,
            conductivityResistorInfo.MaxDecimals)
        {
        }

        /// <summary>
        /// Runs the base check first, then rejects any value outside nominal ± MaxDeviation; both
        /// bounds are accepted. For the 10 Ω entry with deviation 1, the values 9 and 11 pass,
        /// while 11.2 throws ArgumentException.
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
