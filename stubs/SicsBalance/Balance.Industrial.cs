// Stands in for a SICS balance (continued): an industrial balance, whose terminal answers "I3" with
// the software version and the type definition number, "SXI" with every weight of one reading, "XP0602" with the
// adjustment with the built-in weight, "XP0622" with the linearity adjustment as the balance base's adjustment numbers
// its methods; its standard adjustment ("XP0603") is every balance's.
// The answers are computed from the balance's state.
namespace SicsBalance
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public partial class Balance
    {
        /// <summary>
        /// An industrial balance: "I3" gives "version TDNR", and "SXI" is known.
        /// </summary>
        public bool Industrial { get; set; }

        /// <summary>
        /// The answers an industrial balance gives in its own way; null for every other command and
        /// for the other balances.
        /// </summary>
        private IList<string> IndustrialAnswer(string code, List<string> args)
        {
            if (!Industrial)
            {
                return null;
            }

            switch (code)
            {
                case "I3":
                    return new[] { Quote("I3 A", SoftwareVersion + " " + TypeDefinitionNumber) };
                case "SXI":
                    return new[] { AllWeightsLine() };
                case "XP0602":
                    // The adjustment with the built-in weight on an empty pan, which the terminal runs without a service mode.
                    return MarcoPoloAdjustment(code, InternalWeightGram, Math.Abs(GrossGram - _zero) <= CapacityGram / 1000, code + " B 0 0", code + " B 1 0", code + " B 3 0");
                case "XP0622":
                    return LinearityAdjustment(args);
                default:
                    return null;
            }
        }

        /// <summary>
        /// "XP0603 w", on every balance: the standard adjustment with the reference weight w, which the balance asks to be put on
        /// (step 3) and taken off (step 4); without it on the pan (within 5 %) the balance gives up waiting ("E 0"). The load it
        /// took for w reads as w afterwards.
        /// </summary>
        private IList<string> IndustrialStandardAdjustment(List<string> args)
        {
            decimal reference;
            if (args.Count != 1 || !decimal.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out reference) || reference <= 0)
            {
                return new[] { "XP0603 L" };
            }

            decimal reading = GrossGram - _zero;
            if (!Stable || Math.Abs(reading - reference) > reference / 20)
            {
                return new[] { "XP0603 E 0" };
            }

            SensitivityError = AdjustedSensitivityError(reference);
            _adjustments.Add(new Adjustment(_adjustments.Count + 1, Format(reading - reference), TemperatureCelsius, reference, WeighingSettings, true));
            return new[] { "XP0603 B 3 " + Format(reference), "XP0603 B 4 " + Format(reference), "XP0603 A" };
        }

        /// <summary>
        /// "SX", the status of the reading ("S" stable, "D" moving, "+" over the capacity, "-" under
        /// zero), then the gross, net and tare weight of the reading, each as its kind ("G", "N",
        /// "T"), value and unit.
        /// </summary>
        private string AllWeightsLine()
        {
            decimal gross = GrossGram - _zero;
            string status = GrossGram > CapacityGram ? "+" : gross < -CapacityGram / 100 ? "-" : Stable ? "S" : "D";
            return string.Join(" ", "SX", status, "G", Format(gross), "g", "N", Format(gross - _tare), "g", "T", Format(_tare), "g");
        }
    }
}
