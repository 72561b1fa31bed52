// Stands in for a SICS balance (continued): the peripherals that speak SICS, the QL3 pump module and the EasyScanFlex
// scanner. Both tell their type ("I2"), software version and type definition number ("I3") and take a serial number
// ("XP0304") without a service mode; the pump module's pump builds up the pressure it is set to, as far as it can, and
// the module reports leakage and overpressure. The answers are computed from this state.
namespace SicsBalance
{
    using System.Collections.Generic;
    using System.Globalization;

    public partial class Balance
    {
        /// <summary>
        /// A QL3 pump module: "XM0045 0 h p" sets the pressure p (bar), "XM0046 0 s" stops (0) or starts (1) the pump,
        /// "XM0047 0" reads the pressure, "XM0049 0" the system status (0 fine, 2 leakage, 3 overpressure).
        /// </summary>
        public bool Ql3Pump { get; set; }

        /// <summary>
        /// An EasyScanFlex scanner.
        /// </summary>
        public bool EasyScan { get; set; }

        public bool PumpRunning { get; set; }

        /// <summary>
        /// The pressure the pump is set to, in bar.
        /// </summary>
        public decimal PumpSetPressureBar { get; set; }

        /// <summary>
        /// The highest pressure the module can be set to, in bar; it refuses a higher one.
        /// </summary>
        public decimal PumpMaximumBar { get; set; } = 1m;

        /// <summary>
        /// Above this pressure the module reports overpressure.
        /// </summary>
        public decimal OverpressureLimitBar { get; set; } = 0.7m;

        /// <summary>
        /// The tubing leaks: the module reports leakage while its pump runs.
        /// </summary>
        public bool Leaking { get; set; }

        /// <summary>
        /// The pressure in the tubing: the running pump builds up the pressure it is set to; none while it stands.
        /// </summary>
        public decimal PressureBar => PumpRunning ? PumpSetPressureBar : 0m;

        /// <summary>
        /// The answers of a peripheral; null for every other command and for the balances.
        /// </summary>
        private IList<string> PeripheralAnswer(string code, List<string> args)
        {
            if (!Ql3Pump && !EasyScan)
            {
                return null;
            }

            switch (code)
            {
                case "I2":
                    return new[] { Quote("I2 A", Model) };
                case "I3":
                    return new[] { Quote("I3 A", SoftwareVersion + " " + TypeDefinitionNumber) };
                case "XP0304":
                    if (args.Count != 1 || args[0].Length == 0)
                    {
                        return new[] { "XP0304 L" };
                    }

                    SerialNumber = args[0];
                    return new[] { "XP0304 A" };
                default:
                    return Ql3Pump ? PumpAnswer(code, args) : null;
            }
        }

        private IList<string> PumpAnswer(string code, List<string> args)
        {
            decimal pressure;
            switch (code)
            {
                case "XM0045":
                    if (args.Count != 3 || args[0] != "0" || !decimal.TryParse(args[2], NumberStyles.Float, CultureInfo.InvariantCulture, out pressure) || pressure < 0 || pressure > PumpMaximumBar)
                    {
                        return new[] { "XM0045 L" };
                    }

                    PumpSetPressureBar = pressure;
                    return new[] { "XM0045 A" };
                case "XM0046":
                    if (args.Count != 2 || args[0] != "0" || (args[1] != "0" && args[1] != "1"))
                    {
                        return new[] { "XM0046 L" };
                    }

                    PumpRunning = args[1] == "1";
                    return new[] { "XM0046 A" };
                case "XM0047":
                    return args.Count == 1 && args[0] == "0"
                        ? new[] { "XM0047 A 0 " + PressureBar.ToString("0.00", CultureInfo.InvariantCulture) }
                        : new[] { "XM0047 L" };
                case "XM0049":
                    int status = PumpRunning && Leaking ? 2 : PressureBar > OverpressureLimitBar ? 3 : 0;
                    return args.Count == 1 && args[0] == "0" ? new[] { "XM0049 A 0 " + status } : new[] { "XM0049 L" };
                default:
                    return null;
            }
        }
    }
}
