// Stands in for a SICS balance (continued): the serial number a service program writes ("XP0304", in service mode
// only), and a pH meter on the SICS line, which identifies itself and keeps its service dates as a modular balance
// does (its instrument and modules in Modules, the dates in ServiceData) and switches into service mode without the
// XP command set opened first.
namespace SicsBalance
{
    using System.Collections.Generic;

    public partial class Balance
    {
        public bool PhMeter { get; set; }

        /// <summary>
        /// The answers of a pH meter, and the serial number write of every instrument; null for every other command.
        /// </summary>
        private IList<string> PhMeterAnswer(string code, List<string> args)
        {
            if (code == "XP0304")
            {
                return WriteSerialNumber(args, ServiceMode);
            }

            if (!PhMeter || code != "XP0600" || args.Count != 1)
            {
                return null;
            }

            ServiceMode = args[0] == "1";
            return Restart();
        }

        /// <summary>
        /// "XP0304 n": the instrument (the first component of a modular one) takes the serial number n while it is
        /// writable (in service mode).
        /// </summary>
        private IList<string> WriteSerialNumber(List<string> args, bool writable)
        {
            if (args.Count != 1 || args[0].Length == 0)
            {
                return new[] { "XP0304 L" };
            }

            if (!writable)
            {
                return new[] { "XP0304 I" };
            }

            SerialNumber = args[0];
            if (Modules.Count > 0)
            {
                Modules[0][4] = args[0];
            }

            return new[] { "XP0304 A" };
        }
    }
}
