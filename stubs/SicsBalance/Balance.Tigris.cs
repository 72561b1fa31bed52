// Stands in for a SICS balance (continued): a Tigris balance, which lists its adjustments in its own
// commands and record layout, and the system index list of a modular balance ("XP0345": the evaluation unit's and
// the weighing module's system numbers) with the change log its changes write ("I27"), its setting blocks ("XP1700") and
// its linearity adjustment with the built-in weights ("XP0605"), its MinWeigh methods ("XP0351", "XP0349", "XP0353", the one
// in use "XP0352"; an AX, MX or UMX balance keeps one) with the applications the user may select ("XP0322"), its
// level sensor ("XP0609"), the stability, load reading and least-square linearity values of its blocks 97 and 7
// ("XP1700 n"), its adjustments with an external weight ("C2", "XP0601 w") and with the built-in weight ("XP0602"), its
// restart after a type data load ("XA0002"; an AX, MX or UMX balance's "XP0701") and the bridge and terminal "I14" lists
// of a balance of the XP lines. The answers are computed from the balance's state.
namespace SicsBalance
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public partial class Balance
    {
        /// <summary>
        /// A Tigris balance: its adjustment history in the Tigris record layout ("XU0002" the service adjustments,
        /// "XU0003" the user adjustments), "XP0600 m" switching its mode without the XP command set opened first (restarting
        /// only into another mode), and its level sensor ("XP0609"), read and adjusted as a moisture analyzer's.
        /// </summary>
        public bool Tigris { get; set; }

        /// <summary>
        /// The commands a Tigris balance answers as a modular balance does: its languages and the service provider's address lines.
        /// </summary>
        private static readonly string[] TigrisModularCodes = { "XP0312", "XP0313", "XM1015" };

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
        /// The places of the MinWeigh methods of a Tigris balance, numbered from 1 (a free place has no name): each its name and
        /// test parameters ("XP0351"), the tare and the smallest net weight of its three ranges ("XP0349") and its weighing mode,
        /// environment and auto zero ("XP0353").
        /// </summary>
        public List<string[]> MinWeighMethods { get; } = Enumerable.Range(0, 4).Select(place => new[] { "", "", "0", "0", "0", "0", "0", "0", "0", "0", "0" }).ToList();

        /// <summary>
        /// The MinWeigh method in use ("XP0352"; 0 none; a place the balance does not keep is refused, "L").
        /// </summary>
        public int MinWeighMethod { get; set; }

        /// <summary>
        /// An AX, MX or UMX balance keeps one MinWeigh method (the first place): "XP0351" reads and writes its test
        /// parameters only, "XP0349" and "XP0353" its ranges and settings without the method's number. Such a compact balance
        /// answers "I3" with its version, type definition number and model.
        /// </summary>
        public bool SingleMinWeighMethod { get; set; }

        /// <summary>
        /// The applications the user may select ("XP0322"; bit 8 MinWeigh), then the factory's, as bit sets.
        /// </summary>
        public int[] SelectableApplications { get; } = { 0, 0 };

        /// <summary>
        /// The terminal of a balance of the XP lines as "I14" lists it after the balance's bridge: model, type, software
        /// version, serial number and type definition number; null for a balance without one.
        /// </summary>
        public string[] Terminal { get; set; }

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
                    return Tigris ? Block(args) : null;
                case "XP0605":
                    return Tigris ? LinearityAdjustment(code) : null;
                case "XU0002":
                    return Tigris ? List(code, _adjustments.Where(a => a.Service).Select(a => a.TigrisLine(Decimals))) : null;
                case "XU0003":
                    return Tigris ? List(code, _adjustments.Where(a => !a.Service).Select(a => a.TigrisLine(Decimals))) : null;
                case "XP0600":
                    if (!Tigris || args.Count != 1)
                    {
                        return null;
                    }

                    // The mode the balance is in needs no restart; another one is taken, then the balance restarts into it.
                    if ((args[0] == "1") == ServiceMode)
                    {
                        return new[] { "XP0600 A" };
                    }

                    ServiceMode = args[0] == "1";
                    return new[] { "XP0600 A" }.Concat(Restart()).ToList();
                case "XP0609":
                    return Tigris ? LevelSensor(args) : null;
                case "XP0351":
                case "XP0349":
                case "XP0353":
                    return !Tigris ? null : SingleMinWeighMethod ? SingleMinWeigh(code, args) : TigrisMinWeigh(code, args);
                case "XP0352":
                    int place;
                    if (Tigris && args.Count == 1 && int.TryParse(args[0], out place) && (place < 0 || place > (SingleMinWeighMethod ? 1 : MinWeighMethods.Count)))
                    {
                        return new[] { code + " L" };
                    }

                    return Tigris ? Setting(code, args, v => MinWeighMethod = v, MinWeighMethod) : null;
                case "XP0322":
                    return !Tigris ? null : args.Count == 0 ? new[] { "XP0322 A " + string.Join(" ", SelectableApplications) } : WriteAll(code, args, SelectableApplications);
                case "M19":
                    return Tigris ? new[] { "M19 A " + Format(AdjustmentWeightGram) + " g" } : null;
                case "C2":
                    return Tigris ? MarcoPoloAdjustment(code, AdjustmentWeightGram, Math.Abs(LoadGram - AdjustmentWeightGram) <= AdjustmentWeightGram / 1000,
                        code + " B " + Format(AdjustmentWeightGram)) : null;
                case "XP0601":
                    return Tigris ? ExternalAdjustment(args) : null;
                case "XP0602":
                    return Tigris ? MarcoPoloAdjustment(code, InternalWeightGram, Math.Abs(GrossGram - _zero) <= CapacityGram / 1000,
                        code + " B 0 0", code + " B 1 0", code + " B 3 0") : null;
                case "XA0002":
                    return Tigris ? Restart() : null;
                case "XP0701":
                    return Tigris && SingleMinWeighMethod ? Restart() : null;
                case "I14":
                    return Tigris && Terminal != null ? BridgeAndTerminal(args) : null;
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
                case "I3":
                    return Tigris && SingleMinWeighMethod ? new[] { Quote("I3 A", SoftwareVersion + " " + TypeDefinitionNumber + " " + Model) } : null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The MinWeigh methods: "XP0351" lists each method's number, name and test parameters, "XP0349" each method's
        /// ranges with the range's number, tare and smallest net weight, "XP0353 m" the method's weighing mode (0),
        /// environment (1) and auto zero (2); the last line of a list is the "A" one. "XP0351 m name parameters",
        /// "XP0349 m r tare weight" and "XP0353 m type value" write them.
        /// </summary>
        private IList<string> TigrisMinWeigh(string code, List<string> args)
        {
            int method;
            if (args.Count == (code == "XP0349" ? 4 : 3))
            {
                if (!int.TryParse(args[0], out method) || method < 1 || method > MinWeighMethods.Count)
                {
                    return new[] { code + " L" };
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
        /// The one MinWeigh method of an AX, MX or UMX balance (the first place), named by no number: "XP0351" its test
        /// parameters, "XP0349" its ranges, "XP0353" its settings; "XP0351 parameters", "XP0349 r tare weight" and
        /// "XP0353 type value" write them.
        /// </summary>
        private IList<string> SingleMinWeigh(string code, List<string> args)
        {
            var method = MinWeighMethods[0];
            if (code == "XP0351")
            {
                return args.Count == 1 ? TigrisMinWeigh(code, new List<string> { "1", method[0], args[0] }) : new[] { Quote("XP0351 A", method[1]) };
            }

            if (code == "XP0349" && args.Count == 0)
            {
                return Enumerable.Range(0, 3).Select(r => string.Join(" ", code, r < 2 ? "B" : "A", r, method[2 + 2 * r], method[3 + 2 * r])).ToList();
            }

            // "XP0353 1" reads the one method as well.
            return TigrisMinWeigh(code, code == "XP0353" && args.Count == 1 ? args : new[] { "1" }.Concat(args).ToList());
        }

        /// <summary>
        /// "XP0601 w": the service's adjustment with the reference weight w on the pan: the load it reads, then the end.
        /// </summary>
        private IList<string> ExternalAdjustment(List<string> args)
        {
            decimal reference;
            if (args.Count != 1 || !decimal.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out reference) || reference <= 0)
            {
                return new[] { "XP0601 L" };
            }

            return MarcoPoloAdjustment("XP0601", reference, Math.Abs(LoadGram - reference) <= reference / 1000, "XP0601 B 1 " + Format(GrossGram - _zero));
        }

        /// <summary>
        /// "I14 n" of a balance of the XP lines: category n (see Identification) of its bridge, then of its terminal.
        /// </summary>
        private IList<string> BridgeAndTerminal(List<string> args)
        {
            int category;
            if (args.Count != 1 || !int.TryParse(args[0], out category) || category < 0 || category > 5)
            {
                return new[] { "I14 L" };
            }

            var bridge = new[] { "Bridge", Model, "Bridge", SoftwareVersion, SerialNumber, TypeDefinitionNumber };
            return new[] { Quote("I14 B " + category + " 1", bridge[category]), Quote("I14 A " + category + " 2", new[] { "Terminal" }.Concat(Terminal).ElementAt(category)) };
        }

        /// <summary>
        /// "XP1700": the setting blocks, each as its number and value; "XP1700 97": 1 while the reading is stable, else 0;
        /// "XP1700 7": the reading of the load on the pan in gram; "XP1700 7 v1 ... v8" takes the eight values of a
        /// least-square linearity adjustment.
        /// </summary>
        private IList<string> Block(List<string> args)
        {
            double value;
            if (args.Count == 0)
            {
                return List("XP1700", SettingBlocks.Select(block => block.Key + " " + block.Value));
            }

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
            var lines = LinearityStep(1, 0m).Concat(LinearityStep(3, InternalWeightGram)).Concat(LinearityStep(8, 0m)).Concat(new[] { code + " A" }).ToList();
            SensitivityError = 0;
            _adjustments.Add(new Adjustment(_adjustments.Count + 1, Format(deviation), TemperatureCelsius, InternalWeightGram, WeighingSettings));
            return lines;
        }
    }
}
