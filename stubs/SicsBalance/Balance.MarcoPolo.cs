// Stands in for a SICS balance (continued): a MarcoPolo balance, a compact balance that keeps its service data (the
// same as a modular balance's, see ServiceData) and answers its own commands: its mode ("I26" 0 weighing, 2 service;
// "XP0600" restarts into the service mode once the extended commands, or a Juno's own set, are open, into the weighing
// mode without them; "XP3110 1" into its update mode), serial number, service provider address ("XM1014"), service
// reminder, a Juno balance's counters ("XM0071", "I33") and its three weighing profiles, the two unit sets of its unit
// menu ("XP0320", "XP0321"), its MinWeigh data, and its adjustments with an external weight ("C2" with "M19", "XP0601")
// and with the built-in weight ("XP0602").
// Every answer is computed from the balance's state.
namespace SicsBalance
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public partial class Balance
    {
        private bool _standby;
        private bool _juno;

        /// <summary>
        /// A MarcoPolo balance.
        /// </summary>
        public bool MarcoPolo { get; set; }

        /// <summary>
        /// A Juno balance: it keeps three weighing profiles (tolerance profiles, "XM1071"), made with its weighing
        /// settings, without a calibration, the first one active (default).
        /// </summary>
        public bool Juno
        {
            get { return _juno; }
            set
            {
                _juno = value;
                while (value && Profiles.Count < 3)
                {
                    SaveProfile(new[] { "0", "Profile" + (Profiles.Count + 1), "0", Profiles.Count == 0 ? "1" : "0", "2" }
                        .Concat(WeighingSettings.Select(setting => setting.ToString(CultureInfo.InvariantCulture))).ToList());
                }
            }
        }

        /// <summary>
        /// "XP3110 1" has put the balance into its firmware update mode.
        /// </summary>
        public bool UpdateMode { get; private set; }

        /// <summary>
        /// "XM1022": 1 when the service reminder is off; "XM1023": the service interval in working hours.
        /// </summary>
        public int[] ServiceReminder { get; } = { 0, 2000 };

        /// <summary>
        /// "XP0210": the external adjustment configurations the user may select (0 none).
        /// </summary>
        public int AdjustmentConfiguration { get; set; } = 1;

        /// <summary>
        /// The unit sets ("XP0320" main, "XP0321" alternative): the units of the menu as a bit set (bit n unit
        /// code n) and the factory unit's code (-1 gram).
        /// </summary>
        public int[][] UnitSets { get; } = { new[] { 0, -1 }, new[] { 0, -1 } };

        /// <summary>
        /// "XM0071": the extended counters of a Juno balance, each as statistic id, index and value.
        /// </summary>
        public List<string[]> Counters { get; } = new List<string[]>();

        /// <summary>
        /// The MinWeigh data of the balance: the method's name and test parameters ("XP0351", written with "XM1004"),
        /// the smallest net weight of its range in gram ("XP0349", written with "XM1005") and the next test date
        /// ("XP0350", day month year).
        /// </summary>
        public string[] MinWeigh { get; } = { "", "", "0", "" };

        /// <summary>
        /// "I33": how often the LFT key was pressed.
        /// </summary>
        public int LftKeyPresses { get; set; }

        /// <summary>
        /// The answers a MarcoPolo balance gives in its own way; null for every other command and for the other balances.
        /// </summary>
        private IList<string> MarcoPoloAnswer(string code, List<string> args)
        {
            if (!MarcoPolo)
            {
                return null;
            }

            switch (code)
            {
                case "I26":
                    return new[] { "I26 A " + (ServiceMode ? 2 : 0) };
                case "XP0600":
                    // The mode the balance is in needs no restart; the service mode needs the extended commands.
                    if (args.Count != 1 || (args[0] == "1") == ServiceMode)
                    {
                        return new[] { "XP0600 A" };
                    }

                    // A MarcoPolo balance opens its extended commands (4717) for the service mode, a Juno its own set (4716).
                    if (args[0] == "1" && !_unlocked.Contains(4717) && !_unlocked.Contains(4716))
                    {
                        return new[] { "ES" };
                    }

                    ServiceMode = args[0] == "1";
                    return Restart();
                case "PWR":
                    // Switched on from standby the balance starts anew and announces itself.
                    bool wasStandby = _standby;
                    _standby = args.Count == 1 && args[0] == "0";
                    return wasStandby && !_standby ? new[] { "PWR A" }.Concat(Restart()).ToList() : (IList<string>)new[] { "PWR A" };
                case "XM1014":
                    return ServiceProviderAnswer(code, args);
                case "XP3110":
                    // Into the update mode, in which it is reached over USB only.
                    UpdateMode = args.Count == 1 && args[0] == "1";
                    return new[] { code + (UpdateMode ? " A" : " L") };
                case "XM1022":
                    return Setting(code, args, v => ServiceReminder[0] = v, ServiceReminder[0]);
                case "XM1023":
                    return Setting(code, args, v => ServiceReminder[1] = v, ServiceReminder[1]);
                case "XM0071":
                    return List(code, Counters.Select(counter => counter[0] + " " + counter[1] + " " + Quote("", counter[2]).TrimStart()));
                case "I33":
                    return new[] { Quote("I33 A", LftKeyPresses.ToString(CultureInfo.InvariantCulture)) };
                case "XP0304":
                    if (!ServiceMode || args.Count != 1)
                    {
                        return new[] { code + " I" };
                    }

                    SerialNumber = args[0];
                    return new[] { code + " A" };
                case "XM1004":
                    return args.Count == 3 ? Store(code, args[1], args[2]) : new[] { code + " L" };
                case "XM1005":
                    return args.Count == 4 ? Store(code, args[3]) : new[] { code + " L" };
                case "XP0350":
                    return args.Count == 3 ? Store(code, string.Join(" ", args)) : new[] { code + " L" };
                case "XP0351":
                    return new[] { Quote(Quote("XP0351 A 0", MinWeigh[0]), MinWeigh[1]) };
                case "XP0349":
                    return new[] { Quote(Quote("XP0349 A 0 0", "0"), MinWeigh[2]) };
                case "XP0210":
                    return new[] { "XP0210 A " + AdjustmentConfiguration };
                case "XP0320":
                case "XP0321":
                    return UnitSet(UnitSets[code == "XP0320" ? 0 : 1], code, args);
                case "M19":
                    return new[] { "M19 A " + Format(AdjustmentWeightGram) + " g" };
                case "C2":
                    return MarcoPoloAdjustment(code, AdjustmentWeightGram, Math.Abs(LoadGram - AdjustmentWeightGram) <= AdjustmentWeightGram / 1000,
                        code + " B " + Format(AdjustmentWeightGram));
                case "XP0601":
                    decimal reference;
                    if (!ServiceMode || args.Count != 1 || !decimal.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out reference))
                    {
                        return new[] { code + " I" };
                    }

                    return MarcoPoloAdjustment(code, reference, Math.Abs(LoadGram - reference) <= reference / 1000,
                        code + " B 1 " + Format(Math.Abs(LoadGram - reference) <= reference / 1000 ? reference : 0));
                case "XP0602":
                    return ServiceInternalAdjustment(code);
                default:
                    return null;
            }
        }

        private IList<string> Store(string code, params string[] values)
        {
            values.CopyTo(MinWeigh, code == "XM1004" ? 0 : code == "XM1005" ? 2 : 3);
            return new[] { code + " A" };
        }

        private static IList<string> Setting(string code, List<string> args, Action<int> write, int value)
        {
            int parsed;
            if (args.Count == 0)
            {
                return new[] { code + " A " + value };
            }

            if (args.Count != 1 || !int.TryParse(args[0], out parsed))
            {
                return new[] { code + " L" };
            }

            write(parsed);
            return new[] { code + " A" };
        }

        /// <summary>
        /// "XP0320" reads "bit set, factory unit"; "XP0320 bits unit" writes them.
        /// </summary>
        private static IList<string> UnitSet(int[] set, string code, List<string> args)
        {
            if (args.Count == 0)
            {
                return new[] { code + " A " + set[0] + " " + set[1] };
            }

            // A factory unit is one of the menu's units, unless the menu is off (0).
            int bits, unit;
            if (args.Count != 2 || !int.TryParse(args[0], out bits) || !int.TryParse(args[1], out unit) || unit < -1 || unit > 20
                || (unit >= 0 && bits != 0 && (bits & (1 << unit)) == 0))
            {
                return new[] { code + " L" };
            }

            set[0] = bits;
            set[1] = unit;
            return new[] { code + " A" };
        }

        /// <summary>
        /// "XP0602" in service mode only: the adjustment with the built-in weight, on an empty pan; its progress lines those
        /// given (a balance's own layout), else "B 0 0", "B 1 0", "B 3 0".
        /// </summary>
        private IList<string> ServiceInternalAdjustment(string code, params string[] progress)
        {
            if (!ServiceMode)
            {
                return new[] { code + " I" };
            }

            return MarcoPoloAdjustment(code, InternalWeightGram, Math.Abs(GrossGram - _zero) <= CapacityGram / 1000,
                progress.Length > 0 ? progress : new[] { code + " B 0 0", code + " B 1 0", code + " B 3 0" });
        }

        /// <summary>
        /// An adjustment with a weight: its progress lines, then "A" when the weight lies right (the sensitivity error
        /// is gone and the history gets an entry with the deviation found, external unless the built-in weight's "XP0602") or "I" when it does not.
        /// </summary>
        private IList<string> MarcoPoloAdjustment(string code, decimal weight, bool weightRight, params string[] progress)
        {
            var lines = new List<string> { code + " B" };
            lines.AddRange(progress);
            if (!Stable || !weightRight)
            {
                lines.Add(code + " I");
                return lines;
            }

            decimal deviation = Math.Round(weight * SensitivityError, Decimals);
            SensitivityError = 0;
            _adjustments.Add(new Adjustment(_adjustments.Count + 1, Format(deviation), TemperatureCelsius, weight, WeighingSettings, code != "XP0602"));
            lines.Add(code + " A");
            return lines;
        }
    }
}
