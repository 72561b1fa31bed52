// Stands in for a SICS balance (continued): a Tigris balance, which lists its adjustments in its own
// commands and record layout, and the system index list of a modular balance ("XP0345": the evaluation unit's and
// the weighing module's system numbers). The answers are computed from the balance's state.
namespace SicsBalance
{
    using System.Collections.Generic;
    using System.Linq;

    public partial class Balance
    {
        /// <summary>
        /// A Tigris balance: its adjustment history in the Tigris record layout ("XU0002" the service adjustments, none
        /// here, "XU0003" the user adjustments), and "XP0600 m" switching its mode without the XP command set opened first.
        /// </summary>
        public bool Tigris { get; set; }

        public string EvaluationUnitSystemNumber { get; set; } = "E1000001";

        public string ModuleSystemNumber { get; set; } = "M2000002";

        /// <summary>
        /// The answers a Tigris balance gives in its own way; null for every other command.
        /// </summary>
        private IList<string> TigrisAnswer(string code, List<string> args)
        {
            switch (code)
            {
                case "XP0345":
                    return SystemIndex(args);
                case "XU0002":
                    return Tigris ? List(code, Enumerable.Empty<string>()) : null;
                case "XU0003":
                    return Tigris ? List(code, _adjustments.Select(a => a.TigrisLine(Decimals))) : null;
                case "XP0600":
                    if (!Tigris || args.Count != 1)
                    {
                        return null;
                    }

                    ServiceMode = args[0] == "1";
                    return Restart();
                default:
                    return null;
            }
        }

        /// <summary>
        /// "XP0345" lists the system numbers (1 evaluation unit, 2 weighing module; the last line is the "A" one);
        /// "XP0345 2 n" gives the module
        /// the number n, in service mode only.
        /// </summary>
        private IList<string> SystemIndex(List<string> args)
        {
            if (args.Count == 0)
            {
                return new[] { Quote("XP0345 B 1", EvaluationUnitSystemNumber), Quote("XP0345 A 2", ModuleSystemNumber) };
            }

            if (args.Count != 2 || args[0] != "2" || args[1].Length == 0)
            {
                return new[] { "XP0345 L" };
            }

            if (!ServiceMode)
            {
                return new[] { "XP0345 I" };
            }

            ModuleSystemNumber = args[1];
            return new[] { "XP0345 A" };
        }
    }
}
