// Stands in for a SICS balance (continued): a Tigris balance, which lists its adjustments in its own
// commands and record layout, and the system index list of a modular balance ("XP0345": the evaluation unit's and
// the weighing module's system numbers) with the change log its changes write ("I27"), its setting blocks ("XP1700") and
// its linearity adjustment with the built-in weights ("XP0605"), its MinWeigh methods ("XP0351", "XP0349", "XP0353"), its
// level sensor ("XP0609"), and the stability, load reading and least-square linearity values of its blocks 97 and 7
// ("XP1700 n"). The answers are computed from the balance's state.
namespace SicsBalance
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public partial class Balance
    {
        /// <summary>
        /// A Tigris balance: its adjustment history in the Tigris record layout ("XU0002" the service adjustments, none
        /// here, "XU0003" the user adjustments), "XP0600 m" switching its mode without the XP command set opened first (restarting
        /// only into another mode), and its level sensor ("XP0609"), read and adjusted as a moisture analyzer's.
        /// </summary>
        public bool Tigris { get; set; }

        /// <summary>
        /// The commands a Tigris balance answers as a modular balance does: its languages.
        /// </summary>
        private static readonly string[] TigrisModularCodes = { "XP0312", "XP0313" };

        public string EvaluationUnitSystemNumber { get; set; } = "E1000001";

        public string ModuleSystemNumber { get; set; } = "M2000002";

        /// <summary>
        /// The change log of a Tigris balance, as its "I27" lines list it: number, day, month, year, hour, minute,
        /// user name, user id, what changed, old value, new value.
        /// </summary>
        public List<string> ChangeLog { get; } = new List<string>();

        /// <summary>
        /// The setting blocks "XP1700" lists, by number (block 7: the linearity method, 0 default, 1 delta-T, 2 delta-T
        /// with the internal point).
        /// </summary>
        public SortedDictionary<int, int> SettingBlocks { get; } = new SortedDictionary<int, int> { [1] = 0, [7] = 0 };

        /// <summary>
        /// The MinWeigh methods of a Tigris balance, numbered from 1: each its name and test parameters ("XP0351"), the tare
        /// and the smallest net weight of its three ranges ("XP0349") and its weighing mode, environment and auto zero
        /// ("XP0353").
        /// </summary>
        public List<string[]> MinWeighMethods { get; } = new List<string[]>();

        /// <summary>
        /// The value release the MinWeigh methods share ("XP0357").
        /// </summary>
        public int MinWeighValueRelease { get; set; } = 1;

        /// <summary>
        /// The date the MinWeigh test is next due, day month year ("I17", written with "XP0350").
        /// </summary>
        public string MinWeighTestDate { get; set; } = "31 12 2030";

        /// <summary>
        /// The eight values a least-square linearity adjustment last wrote ("XP1700 7 v1 ... v8"); empty before.
        /// </summary>
        public List<double> LeastSquareValues { get; } = new List<double>();

        /// <summary>
        /// The answers a Tigris balance gives in its own way; null for every other command.
        /// </summary>
        private IList<string> TigrisAnswer(string code, List<string> args)
        {
            switch (code)
            {
                case "XP0345":
                    return SystemIndex(args);
                case "I27":
                    return Tigris ? List(code, ChangeLog) : null;
                case "XP1700":
                    return Tigris && args.Count == 0 ? List(code, SettingBlocks.Select(block => block.Key + " " + block.Value)) : Tigris ? Block(args) : null;
                case "XP0605":
                    return Tigris ? LinearityAdjustment(code) : null;
                case "XU0002":
                    return Tigris ? List(code, Enumerable.Empty<string>()) : null;
                case "XU0003":
                    return Tigris ? List(code, _adjustments.Select(a => a.TigrisLine(Decimals))) : null;
                case "XP0600":
                    if (!Tigris || args.Count != 1)
                    {
                        return null;
                    }

                    // The mode the balance is in needs no restart.
                    if ((args[0] == "1") == ServiceMode)
                    {
                        return new[] { "XP0600 A" };
                    }

                    ServiceMode = args[0] == "1";
                    return Restart();
                case "XP0609":
                    return Tigris ? LevelSensor(args) : null;
                case "XP0351":
                case "XP0349":
                case "XP0353":
                    return Tigris ? TigrisMinWeigh(code, args) : null;
                case "XP0357":
                    return Tigris ? Setting(code, args, v => MinWeighValueRelease = v, MinWeighValueRelease) : null;
                case "XP0350":
                    if (!Tigris || args.Count != 3)
                    {
                        return null;
                    }

                    MinWeighTestDate = string.Join(" ", args);
                    return new[] { "XP0350 A" };
                case "I17":
                    return Tigris ? new[] { "I17 A " + MinWeighTestDate } : null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The MinWeigh methods: "XP0351" lists each method's number, name and test parameters, "XP0349" each method's
        /// ranges with the range's number, tare and smallest net weight, "XP0353 m" the method's weighing mode (0),
        /// environment (1) and auto zero (2); the last line of a list is the "A" one. "XP0351 m name parameters",
        /// "XP0349 m r tare weight" and "XP0353 m type value" write them (a new number adds a method).
        /// </summary>
        private IList<string> TigrisMinWeigh(string code, List<string> args)
        {
            int method;
            if (args.Count == (code == "XP0349" ? 4 : 3))
            {
                if (!int.TryParse(args[0], out method) || method < 1 || method > MinWeighMethods.Count + 1)
                {
                    return new[] { code + " L" };
                }

                if (method > MinWeighMethods.Count)
                {
                    MinWeighMethods.Add(new[] { "", "", "0", "0", "0", "0", "0", "0", "0", "0", "0" });
                }

                var values = MinWeighMethods[method - 1];
                int index = code == "XP0351" ? 0 : code == "XP0349" ? 2 + 2 * int.Parse(args[1]) : 8 + int.Parse(args[1]);
                args.Skip(code == "XP0351" ? 1 : 2).ToList().CopyTo(values, index);
                return new[] { code + " A" };
            }

            List<string> lines;
            if (code == "XP0351")
            {
                lines = MinWeighMethods.Select((m, i) => (i + 1) + " " + Quote(Quote("", m[0]).TrimStart(), m[1])).ToList();
            }
            else if (code == "XP0349")
            {
                lines = MinWeighMethods.SelectMany((m, i) => Enumerable.Range(0, 3).Select(r => string.Join(" ", i + 1, r, m[2 + 2 * r], m[3 + 2 * r]))).ToList();
            }
            else if (args.Count == 1 && int.TryParse(args[0], out method) && method >= 1 && method <= MinWeighMethods.Count)
            {
                lines = Enumerable.Range(0, 3).Select(type => type + " " + MinWeighMethods[method - 1][8 + type]).ToList();
            }
            else
            {
                return new[] { code + " L" };
            }

            return lines.Count == 0 ? new[] { code + " A" } : lines.Select((line, i) => code + (i < lines.Count - 1 ? " B " : " A ") + line).ToList();
        }

        /// <summary>
        /// "XP1700 97": 1 while the reading is stable, else 0; "XP1700 7": the reading of the load on the pan in gram;
        /// "XP1700 7 v1 ... v8" takes the eight values of a least-square linearity adjustment.
        /// </summary>
        private IList<string> Block(List<string> args)
        {
            double value;
            if (args.Count == 1 && args[0] == "97")
            {
                return new[] { "XP1700 A " + (Stable ? 1 : 0) };
            }

            if (args.Count == 1 && args[0] == "7")
            {
                return new[] { "XP1700 A " + Format(GrossGram) };
            }

            if (args.Count != 9 || args[0] != "7" || args.Skip(1).Any(v => !double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out value)))
            {
                return new[] { "XP1700 L" };
            }

            LeastSquareValues.Clear();
            LeastSquareValues.AddRange(args.Skip(1).Select(v => double.Parse(v, NumberStyles.Float, CultureInfo.InvariantCulture)));
            return new[] { "XP1700 A" };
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

            var now = DateTime.Now;
            ChangeLog.Add(string.Join(" ", ChangeLog.Count + 1, now.Day, now.Month, now.Year, now.Hour, now.Minute, "Service", "0", "SystemNumberModule",
                Quote("", ModuleSystemNumber).Trim(), Quote("", args[1]).Trim()));
            ModuleSystemNumber = args[1];
            return new[] { "XP0345 A" };
        }

        /// <summary>
        /// "XP0605": the linearity adjustment with the built-in weight, streamed as its steps ("1" zero, "3" the built-in
        /// weight loaded, "8" zero again, each with the load), which corrects the sensitivity and is listed in the history.
        /// </summary>
        private IList<string> LinearityAdjustment(string code)
        {
            decimal deviation = Math.Round(InternalWeightGram * SensitivityError, Decimals);
            var lines = new List<string> { code + " B 1 " + Format(0m), code + " B 3 " + Format(InternalWeightGram), code + " B 8 " + Format(0m), code + " A" };
            SensitivityError = 0;
            _adjustments.Add(new Adjustment(_adjustments.Count + 1, Format(deviation), TemperatureCelsius, InternalWeightGram, WeighingSettings));
            return lines;
        }
    }
}
