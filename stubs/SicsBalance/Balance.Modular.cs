// Stands in for a SICS balance (continued): a modular laboratory balance, made of a weighing bridge
// and a terminal and possibly further modules (dosing unit, sample changer, multi-channel pipetting
// module), each identified by "I14" (its bridge takes the designation and type definition number a type data load
// writes, "XP0301"/"XP0303"); its service commands (adjustments, alibi memory, the modules'
// motors and serial numbers, the dosing head's RFID tag "XM0057", the terminal's screen "RM49", the
// languages "XP0312" and factory language "XP0313", the pan lift's height stops "XP2404"/"XP2401")
// answer from the balance's state.
namespace SicsBalance
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public partial class Balance
    {
        /// <summary>
        /// The components of a modular balance, each as the categories of "I14 n": role (e.g.
        /// "Bridge", "Terminal", "PowderDosing", "SampleChanger", "MCP-R"), model, type, software
        /// version, serial number, type definition number. Empty: the balance is one compact unit.
        /// </summary>
        public List<string[]> Modules { get; } = new List<string[]>();

        /// <summary>
        /// "XP0706": the EAROM's page error words (the second: bit 0 set when the cell data pages
        /// are corrupt, any other bit the date pages); "XP0706 pages..." formats them.
        /// </summary>
        public int[] CorruptEaromPages { get; set; } = { 0, 0 };

        /// <summary>
        /// The service data a balance keeps, each as the fields of its read answer: the
        /// service dates (day month year; XM1000 battery change, XP0346 on some balances, XM1001 last, XM1002 next service),
        /// the technician (XM1003), cell (XP0305), analog board (XP0362), load cell material
        /// (XP0307), production date (XP0306), cluster (XP0314), standard calibration weight
        /// (XP0215), and what its type data allow: weighing modes (XP0348), environments (XP0371)
        /// and value releases (XP0372) as bit sets, readabilities (XP0959), the auto zero setting
        /// (XP0330, third field; 2 or more changeable) and the total range (XP0339: range, smallest
        /// and largest capacity in gram, range id, range size). A write of the same command replaces the fields.
        /// </summary>
        public Dictionary<string, string> ServiceData { get; } = new Dictionary<string, string>
        {
            ["XM1000"] = "0 0 0",
            ["XP0346"] = "0 0 0",
            ["XM1001"] = "0 0 0",
            ["XM1002"] = "0 0 0",
            ["XM1003"] = "\"\"",
            ["XP0305"] = "\"C1234567\"",
            ["XP0362"] = "\"P7654321\"",
            ["XP0307"] = "\"30012345\"",
            ["XP0306"] = "1 6 2020",
            ["XP0314"] = "\"A\"",
            ["XP0215"] = "200.0000 g",
            ["XP0348"] = "31 0",
            ["XP0371"] = "63 0",
            ["XP0372"] = "31 0",
            ["XP0959"] = "1",
            ["XP0330"] = "0 0 2",
            ["XP0339"] = "1 0.1 220 1 1",
        };

        /// <summary>
        /// The service provider's address lines (XM1015; XM1014 on some balances).
        /// </summary>
        public string[] ServiceProviderAddress { get; } = new string[8];

        /// <summary>
        /// The states of the adjustments (XP0207 production linearization, XP0208 production,
        /// XP0209 user, XP0216 standard calibration): true when adjusted.
        /// </summary>
        public Dictionary<string, bool> Adjusted { get; } = new Dictionary<string, bool>
        {
            ["XP0207"] = true, ["XP0208"] = true, ["XP0209"] = false, ["XP0216"] = true
        };

        /// <summary>
        /// The answers of a modular laboratory balance, and the service data, adjustment states and
        /// firmware histories every balance but an industrial one keeps; null for the commands it shares with the others.
        /// </summary>
        private IList<string> ModularAnswer(string code, List<string> args)
        {
            if (code == "XM0006" || code == "XU0004")
            {
                return List(code, (code == "XM0006" ? FirmwareHistory : TerminalFirmwareHistory).Select(entry => Quote("", entry).TrimStart()));
            }

            // An industrial balance's terminal keeps none of the service data.
            if (Industrial)
            {
                return null;
            }

            if (Adjusted.ContainsKey(code))
            {
                return new[] { code + " A 0 " + (Adjusted[code] ? "1" : "0") };
            }

            if (ServiceData.ContainsKey(code))
            {
                if (args.Count > 0)
                {
                    ServiceData[code] = string.Join(" ", args.Select(a => code == "XM1003" ? "\"" + a + "\"" : a));
                    return new[] { code + " A" };
                }

                return new[] { code + " A " + ServiceData[code] };
            }

            // A compact balance of the MarcoPolo or Tigris family does not know them; a compact laboratory balance does.
            if (Modules.Count == 0 && (MarcoPolo || Tigris && !TigrisModularCodes.Contains(code)))
            {
                return null;
            }

            switch (code)
            {
                case "XM1015":
                    return ServiceProviderAnswer(code, args);
                case "XP1700":
                    // The setting blocks, and the least-square linearity adjustment's blocks 97 and 7.
                    return Block(args);
                case "XP0623":
                    return StandardAdjustment(args);
                case "XP0622":
                    return LinearityAdjustment(args);
                case "INTERNAL_CAL_VALUE":
                    return Calibration(code, InternalWeightGram, Math.Abs(GrossGram - _zero) <= CapacityGram / 1000, "internal");
                case "SENSITIVITY_CALIBRATION":
                    decimal weight = decimal.Parse(ServiceData["XP0215"].Split(' ')[0], CultureInfo.InvariantCulture);
                    return Calibration(code, weight, Math.Abs(LoadGram - weight) <= weight / 100, "external");
                case "LEVEL":
                    return new[] { "LEVEL A " + (LevelChanged ? "1" : "0") };
                case "LEGAL_REQUEST_TIMEOUT":
                    return new[] { "LEGAL_REQUEST_TIMEOUT A 120" };
                case "XU0014":
                case "XU0015":
                case "XU0016":
                case "XU0017":
                case "XU0019":
                    string failure;
                    return new[] { TerminalTestFailures.TryGetValue(code, out failure) ? code + " I " + failure : code + " A" };
                case "XM1025":
                    return new[] { "XM1025 A 1 CR 0 " + AlibiPcbId };
                case "XP0704":
                    if (args.Count == 1)
                    {
                        AlibiRecords = 0;
                    }

                    return new[] { "XP0704 A" + (args.Count == 0 ? " " + AlibiRecords : "") };
                case "XM1104":
                    return DeviceSerialNumber(args);
                case "XM0041":
                    return DevicePosition(args);
                case "XP0312":
                    // The last language ends the list ("A").
                    return Languages.Select((name, id) => Quote(code + (id < Languages.Count - 1 ? " B " : " A ") + id, name)).ToList();
                case "XP0313":
                    return Setting(code, args, v => FactoryLanguage = v, FactoryLanguage);
                case "XP2404":
                    int stop;
                    if (args.Count != 3 || args[0] != "11" || args[1] != "0" || !int.TryParse(args[2], out stop) || Math.Abs(stop) > 1)
                    {
                        return new[] { "XP2404 L" };
                    }

                    LiftStop = stop;
                    return new[] { "XP2404 A" };
                case "XP2401":
                    return args.Count == 1 && args[0] == "1"
                        ? new[] { "XP2401 A 1 " + (LiftStop == 0 ? 0m : HeightStops[LiftStop > 0 ? 0 : 1]).ToString(CultureInfo.InvariantCulture) }
                        : new[] { "XP2401 L" };
                case "RM49":
                    if (args.Count == 3 && args[0] == "1" || args.Count == 1 && args[0] == "0")
                    {
                        TerminalScreen = args.Count == 3 ? args[2] : null;
                        return new[] { "RM49 A" };
                    }

                    return new[] { "RM49 L" };
                case "XM0057":
                    string tag;
                    return args.Count == 2 && args[0] == "0" && DosingHeadTag.TryGetValue(args[1], out tag)
                        ? new[] { Quote("XM0057 A 0 " + args[1] + " " + tag.Length, tag) }
                        : new[] { "XM0057 L" };
                case "XM1092":
                    decimal[] range;
                    return MotorRanges.TryGetValue(args[0], out range)
                        ? new[] { string.Format(CultureInfo.InvariantCulture, "XM1092 A {0} {1:0.000000} {2:0.000000} \" \" 1", args[0], range[0], range[1]) }
                        : new[] { "XM1092 L" };
                case "XM0058":
                    if (LiftCollision && args[0] != "0")
                    {
                        return new[] { "XM0058 L" };
                    }

                    LiftPosition = int.Parse(args[0], CultureInfo.InvariantCulture);
                    return new[] { "XM0058 A" };
                case "XM0052":
                    HeadLocked = args[0] == "1";
                    return new[] { "XM0052 A" };
                case "XM0055":
                    SampleChangerSlot = int.Parse(args[0], CultureInfo.InvariantCulture);
                    return new[] { "XM0055 A" };
                case "XP0301":
                case "XP0303":
                    // The bridge (its row in Modules) takes what a type data load writes; "I2" and "I11" keep the balance's model.
                    var bridge = Modules.FirstOrDefault(module => module[0] == "Bridge");
                    if (bridge == null || args.Count != 1)
                    {
                        return null;
                    }

                    bridge[code == "XP0301" ? 1 : 5] = args[0];
                    return new[] { code + " A" };
                case "XP0706":
                    if (args.Count == 0)
                    {
                        return new[] { "XP0706 A " + string.Join(" ", CorruptEaromPages) };
                    }

                    CorruptEaromPages = new int[CorruptEaromPages.Length];
                    return new[] { "XP0706 A" };
                default:
                    return null;
            }
        }

        /// <summary>
        /// The software loaded into the balance ("XM0006"), each as name, software id, version,
        /// date and time.
        /// </summary>
        public List<string> FirmwareHistory { get; } = new List<string>();

        /// <summary>
        /// The software loaded into the terminal ("XU0004"), as <see cref="FirmwareHistory"/>.
        /// </summary>
        public List<string> TerminalFirmwareHistory { get; } = new List<string>();

        /// <summary>
        /// Whether the level changed since the balance was last levelled ("LEVEL").
        /// </summary>
        public bool LevelChanged { get; set; }

        /// <summary>
        /// The terminal tests ("XU0014" status light ... "XU0019" keys) that fail, with the second
        /// field of their failure answer ("1": not carried out).
        /// </summary>
        public Dictionary<string, string> TerminalTestFailures { get; } = new Dictionary<string, string>();

        /// <summary>
        /// The identifier of the board holding the alibi memory ("XM1025").
        /// </summary>
        public char AlibiPcbId { get; set; } = 'G';

        public int AlibiRecords { get; set; } = 12;

        /// <summary>
        /// The serial numbers of the modules by device id ("XM1104 id [serial]").
        /// </summary>
        public Dictionary<string, string> DeviceSerialNumbers { get; } = new Dictionary<string, string>();

        /// <summary>
        /// The positions of the modules' motors by device id ("XM0041 id [position]").
        /// </summary>
        public Dictionary<string, string> DevicePositions { get; } = new Dictionary<string, string>();

        /// <summary>
        /// The travel ranges (lowest and highest position, mm) of the modules' motors by device id
        /// ("XM1092 id"; 5 the dosing lift, 8 the sample changer).
        /// </summary>
        public Dictionary<string, decimal[]> MotorRanges { get; } = new Dictionary<string, decimal[]> { ["5"] = new[] { 0.48m, 5.59m }, ["8"] = new[] { 0.2m, 31m } };

        /// <summary>
        /// The dosing lift's position ("XM0058 n": 0 home, 1 lowest, 2 safe, 3 dosing).
        /// </summary>
        public int LiftPosition { get; set; }

        /// <summary>
        /// Something stands in the lift's way: it moves only home, else ends with "XM0058 L".
        /// </summary>
        public bool LiftCollision { get; set; }

        /// <summary>
        /// Whether the dosing head is locked by the coupling pin ("XM0052 1"; "XM0052 0" unlocks).
        /// </summary>
        public bool HeadLocked { get; set; }

        /// <summary>
        /// The sample changer's slot under the dosing head ("XM0055 n").
        /// </summary>
        public int SampleChangerSlot { get; set; }

        /// <summary>
        /// The dosing head's RFID tag as the dosing module's reader (0) reads it, by parameter
        /// ("XM0057 0 p": 1 head type, 26 dosing limit, 27 number of dosages).
        /// </summary>
        public Dictionary<string, string> DosingHeadTag { get; } = new Dictionary<string, string>();

        /// <summary>
        /// The title of the screen the terminal shows for the host ("RM49 1 1 title"; "RM49 0"
        /// closes it); null while none.
        /// </summary>
        public string TerminalScreen { get; private set; }

        /// <summary>
        /// The languages the terminal offers, by their ids ("XP0312").
        /// </summary>
        public List<string> Languages { get; } = new List<string> { "English", "Deutsch", "Francais" };

        /// <summary>
        /// The id of the factory language ("XP0313 [id]").
        /// </summary>
        public int FactoryLanguage { get; set; }

        /// <summary>
        /// The analog positions the lift reads at its upper and lower height stop ("XP2404 11 0 s"
        /// moves it to stop s: 1 upper, -1 lower, 0 back between; "XP2401 1" reads where it stands).
        /// </summary>
        public decimal[] HeightStops { get; } = { 0.30m, -0.30m };

        /// <summary>
        /// The stop the lift stands at (1 upper, -1 lower, 0 between, reading 0).
        /// </summary>
        public int LiftStop { get; private set; }

        /// <summary>
        /// "XP0623 1 w": the standard adjustment with the reference weight w on the pan; the steps
        /// (step, "R", reference, reading, deviation) and the new sensitivity. Without the weight
        /// on the pan (within 5 %) the balance ends it ("XP0623 I").
        /// </summary>
        private IList<string> StandardAdjustment(List<string> args)
        {
            decimal reference, reading;
            var refusal = StandardAdjustmentRefusal(args, out reference, out reading);
            if (refusal != null)
            {
                return refusal;
            }

            var lines = new List<string>();
            for (int step = 0; step < 5; step++)
            {
                lines.Add(string.Join(" ", "XP0623 B", step, "R", Format(reference), Format(reading), Format(reading - reference)));
            }

            SensitivityError = AdjustedSensitivityError(reference);
            _adjustments.Add(new Adjustment(_adjustments.Count + 1, Format(reading - reference), TemperatureCelsius, reference, WeighingSettings, true));
            lines.Add("XP0623 A");
            return lines;
        }

        /// <summary>
        /// The reference weight w of "XP0623 m w" and the load on the pan; null, or the balance's refusal: "L" for a
        /// wrong argument, "I" without the weight on the stable pan (within 5 %).
        /// </summary>
        private IList<string> StandardAdjustmentRefusal(List<string> args, out decimal reference, out decimal reading)
        {
            reference = 0;
            reading = GrossGram - _zero;
            if (args.Count != 2 || !decimal.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out reference) || reference <= 0)
            {
                return new[] { "XP0623 L" };
            }

            return !Stable || Math.Abs(reading - reference) > reference / 20 ? new[] { "XP0623 I" } : null;
        }

        /// <summary>
        /// "XP0622 m": the linearity adjustment on an empty, stable pan, with the two built-in weights
        /// (method 1; a laboratory balance's method 2): each load step ("1+0", "1+2", "0+2", "0+0")
        /// with "R" and the load; or with the operator's weights adding up to the capacity, two (method 2
        /// as the balance base's adjustment numbers it, which OEM modules and industrial balances run; a
        /// laboratory balance's own method 1) or four (method 4), see ExternalLinearity. "L" for another
        /// method, "E 1" when the pan cannot be zeroed, "E 0" when the pan is not empty.
        /// </summary>
        private IList<string> LinearityAdjustment(List<string> args)
        {
            if (args.Count != 1 || !new[] { "1", "2", "4" }.Contains(args[0]))
            {
                return new[] { "XP0622 L" };
            }

            if (!Stable)
            {
                return new[] { "XP0622 E 1" };
            }

            if (Math.Abs(GrossGram - _zero) > CapacityGram / 1000)
            {
                return new[] { "XP0622 E 0" };
            }

            if (args[0] == "4" || args[0] == (Oem || Industrial ? "2" : "1"))
            {
                return ExternalLinearity("XP0622 B " + args[0], args[0] == "4" ? FivePoints : ThreePoints, CapacityGram, "R", () => ExternalLinearityEnd("XP0622"));
            }

            decimal half = InternalWeightGram / 2;
            var steps = new[] { Tuple.Create("1+0", half), Tuple.Create("1+2", InternalWeightGram), Tuple.Create("0+2", half), Tuple.Create("0+0", 0m) };
            var lines = steps.Select(step => string.Join(" ", "XP0622 B", args[0], "R", "0", step.Item1, Format(step.Item2))).ToList();
            _adjustments.Add(new Adjustment(_adjustments.Count + 1, Format(InternalWeightGram * SensitivityError), TemperatureCelsius, InternalWeightGram, WeighingSettings));
            SensitivityError = 0;
            lines.Add("XP0622 A");
            return lines;
        }

        /// <summary>
        /// The end of a linearity adjustment with the operator's weights adding up to the capacity: it corrects the
        /// sensitivity and lists the adjustment in the history with the deviation it found at the capacity.
        /// </summary>
        private string ExternalLinearityEnd(string code)
        {
            _adjustments.Add(new Adjustment(_adjustments.Count + 1, Format(CapacityGram * SensitivityError), TemperatureCelsius, CapacityGram, WeighingSettings, true));
            SensitivityError = 0;
            return code + " A";
        }

        /// <summary>
        /// A sensitivity calibration with the weight: a progress line, the deviation found in
        /// percent ("C"), then the result ("R", code 0: taken, with the weight); refused ("I") when
        /// the pan is not as the calibration needs it.
        /// </summary>
        private IList<string> Calibration(string code, decimal weight, bool panReady, string kind)
        {
            if (!Stable || !panReady)
            {
                return new[] { code + " I" };
            }

            string deviation = (SensitivityError * 100).ToString("0.0000", CultureInfo.InvariantCulture);
            SensitivityError = 0;
            _adjustments.Add(new Adjustment(_adjustments.Count + 1, deviation, TemperatureCelsius, weight, WeighingSettings, kind == "external"));
            return new[]
            {
                code + " B",
                code + " B 1 C " + deviation + " \"\" 0",
                code + " A 1 R 0 \"" + kind + "\" " + Format(weight)
            };
        }

        private IList<string> DeviceSerialNumber(List<string> args)
        {
            string serial;
            if (args.Count == 2)
            {
                if (args[1].Length > 12)
                {
                    return new[] { "XM1104 L" };
                }

                DeviceSerialNumbers[args[0]] = args[1];
                return new[] { "XM1104 A" };
            }

            return args.Count == 1 && DeviceSerialNumbers.TryGetValue(args[0], out serial)
                ? new[] { "XM1104 A " + args[0] + " \"" + serial + "\"" }
                : new[] { "XM1104 L" };
        }

        private IList<string> DevicePosition(List<string> args)
        {
            string position;
            if (args.Count == 2)
            {
                DevicePositions[args[0]] = args[1];
                return new[] { "XM0041 A" };
            }

            return args.Count == 1 && DevicePositions.TryGetValue(args[0], out position)
                ? new[] { "XM0041 A " + args[0] + " " + position }
                : new[] { "XM0041 L" };
        }

        /// <summary>
        /// The service provider's address lines: set one ("code index text") or read them all.
        /// </summary>
        private IList<string> ServiceProviderAnswer(string code, List<string> args)
        {
            if (args.Count == 2)
            {
                ServiceProviderAddress[int.Parse(args[0], CultureInfo.InvariantCulture)] = args[1];
                return new[] { code + " A" };
            }

            return ServiceProviderAddress.Select((line, i) => Quote(code + " " + (i < ServiceProviderAddress.Length - 1 ? "B " : "A ") + i, line ?? "")).ToList();
        }

        private IList<string[]> Components()
        {
            return Modules.Count > 0
                ? (IList<string[]>)Modules
                : new[] { new[] { "Balance", Model, "Compact", SoftwareVersion, SerialNumber, TypeDefinitionNumber } };
        }
    }
}
