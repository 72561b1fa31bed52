// Stands in for a SICS balance: it keeps the state of an instrument (identification, the load a
// test puts on the pan, zero and tare, adjustment and its history, the built-in weight, draft shield doors, locked
// command sets, the designation and type definition number a type data load writes, the boot monitor with its
// program memory) and computes the answer lines of each command line from it.
namespace SicsBalance
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    public partial class Balance
    {
        private readonly object _lock = new object();
        private readonly HashSet<int> _unlocked = new HashSet<int>();
        private decimal _zero;
        private decimal _tare;
        private int _expectedRecords = -1;
        private int _builtInWeightState = 8;

        public string Model { get; set; } = "XPR205";
        public string SerialNumber { get; set; } = "B912345678";
        public string SoftwareVersion { get; set; } = "2.30.1";
        public string TypeDefinitionNumber { get; set; } = "1.2.3.4.5";
        public string HardwareId { get; set; } = "HW-4711";

        /// <summary>
        /// A balance of the basic SICS level: it does not know "I0".
        /// </summary>
        public bool Eco { get; set; }

        public decimal CapacityGram { get; set; } = 220m;
        public int Decimals { get; set; } = 4;
        public decimal InternalWeightGram { get; set; } = 200m;

        /// <summary>
        /// The mass on the pan, in gram, as the test puts it there.
        /// </summary>
        public decimal LoadGram { get; set; }

        /// <summary>
        /// False while the reading moves.
        /// </summary>
        public bool Stable { get; set; } = true;

        /// <summary>
        /// The relative error of the reading until the next adjustment, e.g. 0.0001.
        /// </summary>
        public decimal SensitivityError { get; set; }

        /// <summary>
        /// The adjustments in the order they were made, e.g. "1 internal 0.0200" (number, kind,
        /// deviation found in gram).
        /// </summary>
        public IList<string> AdjustmentHistory => _adjustments.Select(a => a.ToString()).ToList();

        /// <summary>
        /// The draft shield doors: left, right, back.
        /// </summary>
        public bool[] DoorsOpen { get; } = new bool[3];

        public bool InBootMonitor { get; private set; }

        public int BaudRate { get; private set; } = 9600;

        public List<string> ProgramMemory { get; } = new List<string>();

        private readonly List<string> _receivedLines = new List<string>();

        /// <summary>
        /// The command lines received so far, as a copy: the session keeps adding to them.
        /// </summary>
        public List<string> ReceivedLines
        {
            get
            {
                lock (_lock)
                {
                    return new List<string>(_receivedLines);
                }
            }
        }

        /// <summary>
        /// As when the balance is switched on with the boot key held: only the boot monitor answers.
        /// </summary>
        public void StartBootMonitor()
        {
            lock (_lock)
            {
                InBootMonitor = true;
            }
        }

        public decimal GrossGram => Math.Round(LoadGram * (1 + SensitivityError), Decimals);

        /// <summary>
        /// The sensitivity error that adjusting with the load on the pan as the reference weight leaves: the load then
        /// reads as the reference weight above the zero.
        /// </summary>
        private decimal AdjustedSensitivityError(decimal reference) => (reference + _zero) / LoadGram - 1;

        /// <summary>
        /// The answer lines to one command line.
        /// </summary>
        public IList<string> Answer(string line)
        {
            lock (_lock)
            {
                _receivedLines.Add(line);
                if (line == "\a")
                {
                    return InBootMonitor ? new[] { "\a" } : new string[0];
                }

                // A new command ends the linearity adjustment that waits for the operator's loads: none of its steps follows.
                _loadSteps.Clear();
                _loadStepsEnd = null;

                if (_expectedRecords > 0 && line.StartsWith("S", StringComparison.Ordinal) && line.Length > 1 && char.IsDigit(line[1]))
                {
                    return Program(line);
                }

                var tokens = Tokens(line);
                if (tokens.Count == 0)
                {
                    return new[] { "ES" };
                }

                string code = tokens[0];
                var args = tokens.Skip(1).ToList();
                return InBootMonitor ? BootMonitor(code, args) : Application(code, args);
            }
        }

        private IList<string> Application(string code, List<string> args)
        {
            var industrial = IndustrialAnswer(code, args);
            if (industrial != null)
            {
                return industrial;
            }

            var peripheral = PeripheralAnswer(code, args);
            if (peripheral != null)
            {
                return peripheral;
            }

            var dropLet = DropLetAnswer(code, args);
            if (dropLet != null)
            {
                return dropLet;
            }

            var phMeter = PhMeterAnswer(code, args);
            if (phMeter != null)
            {
                return phMeter;
            }

            var moistureAnalyzer = MoistureAnalyzerAnswer(code, args);
            if (moistureAnalyzer != null)
            {
                return moistureAnalyzer;
            }

            var marcoPolo = MarcoPoloAnswer(code, args);
            if (marcoPolo != null)
            {
                return marcoPolo;
            }

            var oem = OemAnswer(code, args);
            if (oem != null)
            {
                return oem;
            }

            var wms = WmsAnswer(code, args);
            if (wms != null)
            {
                return wms;
            }

            var modular = ModularAnswer(code, args);
            if (modular != null)
            {
                return modular;
            }

            var tigris = TigrisAnswer(code, args);
            if (tigris != null)
            {
                return tigris;
            }

            switch (code)
            {
                case "I0":
                    return Eco ? new[] { "ES" } : new[] { "I0 B 0 \"I0\"", "I0 B 0 \"I1\"", "I0 B 0 \"S\"", "I0 A 0 \"Z\"" };
                case "I1":
                    return new[] { "I1 A \"01\" \"2.30\" \"2.22\" \"\" \"\"" };
                case "I2":
                    return new[] { Quote("I2 A", Model + " " + Format(CapacityGram) + " g") };
                case "I3":
                    return new[] { Quote("I3 A", SoftwareVersion) };
                case "I4":
                    return new[] { Quote("I4 A", SerialNumber) };
                case "I11":
                    return new[] { Quote("I11 A", Model) };
                case "I14":
                    return Identification(args);
                case "XP0603":
                    return IndustrialStandardAdjustment(args);
                case "XM0007":
                    return new[] { Quote("XM0007 A", HardwareId) };
                case "S":
                case "SI":
                case "SIU":
                    return new[] { WeightLine("S", code != "S") };
                case "Z":
                    return Zero();
                case "T":
                    return TareNow();
                case "TA":
                    // "TA w g" presets the tare to w; its weight, as every weight here, in gram.
                    decimal preset = _tare;
                    if (args.Count > 0 && (args.Count != 2 || args[1] != "g" || !decimal.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out preset)))
                    {
                        return new[] { "TA L" };
                    }

                    _tare = preset;
                    return new[] { "TA A " + Format(_tare) + " g" };
                case "TAC":
                    _tare = 0;
                    return new[] { "TAC A" };
                case "C3":
                    return InternalAdjustment();
                case "XP2300":
                    return BuiltInWeight(args);
                case "WS":
                    return Doors(args);
                case "XP0000":
                case "XM0000":
                    return Unlock(code, args);
                case "XP3100":
                    if (!_unlocked.Contains(4715))
                    {
                        return new[] { "XP3100 I" };
                    }

                    InBootMonitor = true;
                    return new[] { "XP3100 A" };
                case "XP0301":
                case "XP0303":
                    // A type data load ends by writing the model designation and the type definition number.
                    if (args.Count != 1)
                    {
                        return new[] { code + " L" };
                    }

                    Model = code == "XP0301" ? args[0] : Model;
                    TypeDefinitionNumber = code == "XP0303" ? args[0] : TypeDefinitionNumber;
                    return new[] { code + " A" };
                case "XA0002":
                case "XP0400":
                    return Restart();
                default:
                    return Configure(code, args) ?? new[] { "ES" };
            }
        }

        private IList<string> BootMonitor(string code, List<string> args)
        {
            switch (code)
            {
                case "XP3101":
                    return new[] { Quote("XP3101 A", HardwareId) };
                case "XP3102":
                    ProgramMemory.Clear();
                    return new[] { "XP3102 B", "XP3102 A" };
                case "XP3103":
                    int count;
                    if (args.Count != 1 || !int.TryParse(args[0], out count) || count < 1)
                    {
                        return new[] { "XP3103 L" };
                    }

                    _expectedRecords = count;
                    ProgramMemory.Clear();
                    return new[] { "XP3103 B 0" };
                case "XP3104":
                    int rate;
                    if (args.Count != 1 || !int.TryParse(args[0], out rate) || rate > 57600)
                    {
                        return new[] { "XP3104 L" };
                    }

                    BaudRate = rate;
                    return new[] { "XP3104 A" };
                case "XP0400":
                    return Restart();
                default:
                    return new[] { "ES" };
            }
        }

        private IList<string> Program(string record)
        {
            if (!ChecksumOk(record))
            {
                _expectedRecords = -1;
                return new[] { "XP3103 L" };
            }

            ProgramMemory.Add(record);
            if (ProgramMemory.Count < _expectedRecords)
            {
                return new[] { "XP3103 B " + ProgramMemory.Count };
            }

            _expectedRecords = -1;
            return new[] { "XP3103 A" };
        }

        private IList<string> Restart()
        {
            InBootMonitor = false;
            _unlocked.Clear();
            _zero = 0;
            _tare = 0;
            return new[] { Quote("I4 A", SerialNumber) };
        }

        /// <summary>
        /// "I14 n": one line per component (see Components) with category n: 0 role, 1
        /// model, 2 type, 3 software version, 4 serial number, 5 type definition number.
        /// </summary>
        private IList<string> Identification(List<string> args)
        {
            int category;
            if (args.Count != 1 || !int.TryParse(args[0], out category) || category < 0 || category > 5)
            {
                return new[] { "I14 L" };
            }

            var components = Components();
            return components.Select((values, i) => Quote("I14 " + (i < components.Count - 1 ? "B " : "A ") + category + " " + (i + 1), values[category])).ToList();
        }

        private string WeightLine(string code, bool immediate)
        {
            decimal net = GrossGram - _zero - _tare;
            if (GrossGram > CapacityGram)
            {
                return code + " +";
            }

            if (GrossGram - _zero < -CapacityGram / 100)
            {
                return code + " -";
            }

            if (!Stable && !immediate)
            {
                return code + " I";
            }

            return code + " " + (Stable ? "S" : "D") + " " + Format(net).PadLeft(10) + " g";
        }

        private IList<string> Zero()
        {
            if (!Stable)
            {
                return new[] { "Z I" };
            }

            if (Math.Abs(GrossGram) > CapacityGram / 50)
            {
                return new[] { "Z +" };
            }

            _zero = GrossGram;
            _tare = 0;
            return new[] { "Z A" };
        }

        private IList<string> TareNow()
        {
            if (!Stable)
            {
                return new[] { "T I" };
            }

            if (GrossGram > CapacityGram)
            {
                return new[] { "T +" };
            }

            _tare = GrossGram - _zero;
            return new[] { "T S " + Format(_tare).PadLeft(10) + " g" };
        }

        /// <summary>
        /// "C3": adjusts with the built-in weight, which is possible with an empty pan only. The
        /// sensitivity error is then gone, and the history gets an entry with the deviation found.
        /// </summary>
        private IList<string> InternalAdjustment()
        {
            if (!Stable || Math.Abs(GrossGram - _zero) > CapacityGram / 1000)
            {
                return new[] { "C3 B", "C3 I" };
            }

            decimal deviation = Math.Round(InternalWeightGram * SensitivityError, Decimals);
            SensitivityError = 0;
            _adjustments.Add(new Adjustment(_adjustments.Count + 1, Format(deviation), TemperatureCelsius, InternalWeightGram, WeighingSettings));
            return new[] { "C3 B", "C3 A" };
        }

        /// <summary>
        /// "XP2300": the built-in weight (one): "XP2300 A 1 s" with its state s (0 to 3 the position it was moved to,
        /// 8 locked); "XP2300 p" moves it to position p (0 to 3).
        /// </summary>
        private IList<string> BuiltInWeight(List<string> args)
        {
            int position;
            if (args.Count == 0)
            {
                return new[] { "XP2300 A 1 " + _builtInWeightState };
            }

            if (args.Count != 1 || !int.TryParse(args[0], out position) || position < 0 || position > 3)
            {
                return new[] { "XP2300 L" };
            }

            _builtInWeightState = position;
            return new[] { "XP2300 A" };
        }

        /// <summary>
        /// "WS": the draft shield. "WS" reads the doors open (0 none, 1 left, 2 right, 3 back, 4 left
        /// and right, 5 all, 6 left and back, 7 right and back); "WS 0" closes every door, "WS 1",
        /// "WS 2", "WS 3" open the left, right, back door, "WS 4" left and right, "WS 5" all.
        /// </summary>
        private IList<string> Doors(List<string> args)
        {
            int code;
            if (args.Count == 0)
            {
                int[] codes = { 0, 1, 2, 4, 3, 6, 7, 5 };
                return new[] { "WS A " + codes[(DoorsOpen[0] ? 1 : 0) + (DoorsOpen[1] ? 2 : 0) + (DoorsOpen[2] ? 4 : 0)] };
            }

            if (!int.TryParse(args[0], out code) || code < 0 || code > 5)
            {
                return new[] { "WS L" };
            }

            bool[][] opened = { new bool[3], new[] { true, false, false }, new[] { false, true, false }, new[] { false, false, true }, new[] { true, true, false }, new[] { true, true, true } };
            for (int door = 0; door < DoorsOpen.Length; door++)
            {
                DoorsOpen[door] = code != 0 && (DoorsOpen[door] || opened[code][door]);
            }

            return new[] { "WS A" };
        }

        /// <summary>
        /// "XP0000 4712/4714/4715" and "XM0000 4713/4716/4717" open a locked command set.
        /// </summary>
        private IList<string> Unlock(string code, List<string> args)
        {
            int pin;
            bool xp = code == "XP0000";
            if (args.Count != 1 || !int.TryParse(args[0], out pin))
            {
                return new[] { code + " L" };
            }

            int[] valid = xp ? new[] { 4712, 4714, 4715 } : new[] { 4713, 4716, 4717 };
            if (!valid.Contains(pin))
            {
                return new[] { code + " I" };
            }

            _unlocked.Add(pin);
            return new[] { code + " A" };
        }

        private static bool ChecksumOk(string record)
        {
            if (record.Length < 10 || record.Length % 2 != 0)
            {
                return false;
            }

            int sum = 0;
            for (int i = 2; i < record.Length - 2; i += 2)
            {
                sum += int.Parse(record.Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            return (byte)~sum == int.Parse(record.Substring(record.Length - 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        private string Format(decimal gram)
        {
            return Math.Round(gram, Decimals).ToString("F" + Decimals, CultureInfo.InvariantCulture);
        }

        private static string Quote(string head, string text)
        {
            return head + " \"" + text.Replace("\"", "\"\"") + "\"";
        }

        private static List<string> Tokens(string line)
        {
            var tokens = new List<string>();
            var token = new StringBuilder();
            bool quoted = false;
            bool any = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    any = true;
                }
                else if (c == ' ' && !quoted)
                {
                    if (any)
                    {
                        tokens.Add(token.ToString());
                    }

                    token.Clear();
                    any = false;
                }
                else
                {
                    token.Append(c);
                    any = true;
                }
            }

            if (any)
            {
                tokens.Add(token.ToString());
            }

            return tokens;
        }
    }
}
