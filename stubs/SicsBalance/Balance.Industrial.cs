// Stands in for a SICS balance (continued): an industrial balance, whose terminal answers "I3" with
// the software version and the type definition number, and "SXI" with every weight of one reading.
// The answers are computed from the balance's state.
namespace SicsBalance
{
    using System.Collections.Generic;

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
        private IList<string> IndustrialAnswer(string code)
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
                default:
                    return null;
            }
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
