namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    using System;

    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

    /// <summary>
    /// Provides static methods to convert resistance values into different units (e.g. decimal-point, kΩ, MΩ and so on)
    /// </summary>
    public static class ResistorConverter
    {
        /// <summary>
        /// Converts the given resistor value from one of the <see cref="EServiceResistorUnit"/> to ohms.
        /// </summary>
        /// <param name="inputValue">The resistor value (e.g. 100, 42, 7, 69...).</param>
        /// <param name="inputUnit">The unit of the resistor value.</param>
        public static decimal ConvertToOhmsUnit(decimal inputValue, EServiceResistorUnit inputUnit)
        {
            return ConvertValueToTargetUnit(inputValue, inputUnit, EServiceResistorUnit.eServiceResistorUnit_Ohm);
        }

        /// <summary>
        /// Converts the given resistor value from one of the <see cref="EServiceResistorUnit"/> to any other <see cref="EServiceResistorUnit"/>.
        /// </summary>
        /// <param name="inputValue">The resistor value (e.g. 100, 42, 7, 69...).</param>
        /// <param name="inputUnit">The input unit.</param>
        /// <param name="targetUnit">The target unit.</param>
        public static decimal ConvertValueToTargetUnit(decimal inputValue, EServiceResistorUnit inputUnit, EServiceResistorUnit targetUnit)
        {
            // Assumes adjacent enum values differ by one factor of 1000, with larger units having
            // larger values. Example: 4.7 in a unit one step above Ohm gives exp 1 and 4700 ohms.
            int exp = inputUnit - targetUnit;
            // Math.Pow works in double, so a negative exponent gives an inexact factor such as
            // 0.001 before the decimal cast; a very large factor makes the cast throw
            // OverflowException.
            return inputValue * (decimal)Math.Pow(1000, exp);
        }
    }
}
