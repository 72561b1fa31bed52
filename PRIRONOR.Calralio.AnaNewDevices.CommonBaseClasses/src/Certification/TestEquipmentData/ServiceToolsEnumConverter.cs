using System;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    /// <summary>
    /// This class converts the values from database back to enumerations.
    /// </summary>
    public static class ServiceToolsEnumConverter
    {
        /// <summary>
        /// Converts the service resistor unit from string.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>eServiceResistorUnit with the corresponding value from the database.</returns>
        public static EServiceResistorUnit EServiceResistorUnitFromString(string input)
        {
            // Any string other than the three unit symbols, including an empty string, falls back
            // to ohms; a null input also lands here because switch on null matches no case.
            EServiceResistorUnit enumValue = EServiceResistorUnit.eServiceResistorUnit_Ohm;
            switch (input)
            {
                case "Ω":
                    enumValue = EServiceResistorUnit.eServiceResistorUnit_Ohm;
                    break;
                case "kΩ":
                    enumValue = EServiceResistorUnit.eServiceResistorUnit_kOhm;
                    break;
                case "MΩ":
                    enumValue = EServiceResistorUnit.eServiceResistorUnit_MOhm;
                    break;
            }
            return enumValue;
        }

        /// <summary>
        /// Converts the service temperature type from string.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>eServiceTemperature with the corresponding value from the database.</returns>
        public static EServiceTemperatureType GetEServiceTemperatureTypeFromString(string input)
        {
            EServiceTemperatureType enumValue = EServiceTemperatureType.eServiceTemperatureType_Auto;

            // Matching is by prefix, so a designation with a suffix after the sensor type still
            // maps; anything else stays Auto. A null input throws here.
            if (input.StartsWith("NTC 30 kΩ"))
            {
                enumValue = EServiceTemperatureType.eServiceTemperatureType_NTC30KOM;
            }
            // Checked after the NTC prefix, so a string matching both prefixes would end as
            // PT1000.
            if (input.StartsWith("Pt1000"))
            {
                enumValue = EServiceTemperatureType.eServiceTemperatureType_PT1000;
            }

            return enumValue;
        }
    }
}
