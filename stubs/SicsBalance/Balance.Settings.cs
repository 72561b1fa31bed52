// Stands in for a SICS balance (continued): its weighing settings, units, service mode, service menu lock, tolerance
// profiles, calibrations, MinWeigh entries, the service and the user adjustment history lists, inclination, temperature
// and the stream of samples it sends while its signal is recorded. Every answer is computed from this state.
namespace SicsBalance
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;

    public partial class Balance
    {
        private static readonly string[] SettingCodes = { "M01", "M02", "M29", "M03", "M23" };
        private readonly AdjustmentList _adjustments;
        private int _nextProfileId = 1;
        private int _frameCounter;

        public Balance()
        {
            _adjustments = new AdjustmentList(this);
        }

        /// <summary>
        /// The balance's weighing settings, by their ids: weighing mode, environment, value release,
        /// auto zero, readability.
        /// </summary>
        public int[] WeighingSettings { get; } = { 0, 2, 1, 0, 0 };

        public bool ServiceMode { get; set; }

        /// <summary>
        /// The unit ids of the host and the display (1 gram).
        /// </summary>
        public int[] Units { get; } = { 1, 1 };

        public decimal TemperatureCelsius { get; set; } = 22.5m;

        /// <summary>
        /// 0 in the working range, 1 near its edge, 2 outside it, 3 levelling.
        /// </summary>
        public int Inclination { get; set; }

        public List<Profile> Profiles { get; } = new List<Profile>();

        /// <summary>
        /// The MinWeigh entries: profile id, index and the nine values after them as sent.
        /// </summary>
        public List<string[]> MinWeighs { get; } = new List<string[]>();

        /// <summary>
        /// The calibrations ("XM1073"): id, type, certificate, description, date, next due date (dd.MM.yyyy), two
        /// reserved fields, validity (0 not legal, 1 usable, 2 legal) and the five weighing settings.
        /// </summary>
        public List<string[]> Calibrations { get; } = new List<string[]>();

        /// <summary>
        /// "XM1039": 0 the service menu is open, 1 locked.
        /// </summary>
        public int ServiceMenuLock { get; set; }

        /// <summary>
        /// The channels (bit n: channel n) the balance streams samples of; 0 while it does not.
        /// </summary>
        public int StreamChannels { get; private set; }

        /// <summary>
        /// One sample frame: 3 bytes per channel (channel 0 the net reading in digits, channel 1 the
        /// temperature in hundredths of a degree), a frame counter and a checksum that makes the
        /// byte sum 0.
        /// </summary>
        public byte[] Frame()
        {
            lock (_lock)
            {
                var frame = new List<byte>();
                for (int channel = 0; channel < 8; channel++)
                {
                    if ((StreamChannels & (1 << channel)) != 0)
                    {
                        decimal value = channel == 0 ? (GrossGram - _zero - _tare) * Pow10(Decimals) : channel == 1 ? TemperatureCelsius * 100 : 0;
                        int digits = (int)Math.Round(value) & 0xFFFFFF;
                        frame.AddRange(new[] { (byte)(digits >> 16), (byte)(digits >> 8), (byte)digits });
                    }
                }

                frame.Add((byte)_frameCounter++);
                frame.Add((byte)(256 - frame.Sum(b => b) % 256));
                return frame.ToArray();
            }
        }

        /// <summary>
        /// The settings, service and history commands; null for a command the balance does not know.
        /// </summary>
        private IList<string> Configure(string code, List<string> args)
        {
            int setting = Array.IndexOf(SettingCodes, code);
            if (setting >= 0)
            {
                return ReadOrWrite(code, args, WeighingSettings, setting);
            }

            switch (code)
            {
                case "M21":
                    return new[] { "M21 B 0 " + Units[0], "M21 A 1 " + Units[1] };
                case "XP0600":
                    return Mode(args);
                case "I28":
                    return new[] { "I28 A " + Inclination };
                case "XP1801":
                    return new[] { "XP1801 A 26 " + TemperatureCelsius.ToString(CultureInfo.InvariantCulture) };
                case "XM1084":
                    return args.Count == 0 ? new[] { "XM1084 A " + string.Join(" ", WeighingSettings) } : WriteAll(code, args, WeighingSettings);
                case "XM1071":
                    return args.Count == 0 ? List(code, Profiles.Select(p => p.ToString())) : SaveProfile(args);
                case "XM1072":
                    return Delete(code, Profiles.RemoveAll(p => args.Count == 1 && p.Id.ToString(CultureInfo.InvariantCulture) == args[0]));
                case "XM1073":
                    return args.Count == 0 ? List(code, Calibrations.Select(c => string.Join(" ", c.Select((value, i) => i == 2 || i == 3 ? Quote(string.Empty, value).Substring(1) : value))))
                        : SaveCalibration(args);
                case "XM1074":
                    return Delete(code, Calibrations.RemoveAll(c => args.Count == 1 && c[0] == args[0]));
                case "XM1039":
                    return Setting(code, args, v => ServiceMenuLock = v, ServiceMenuLock);
                case "XM1075":
                    return args.Count == 0 ? List(code, MinWeighs.Select(MinWeighLine)) : SaveMinWeigh(args);
                case "XM1076":
                    return Delete(code, MinWeighs.RemoveAll(m => args.Count == 2 && m[0] == args[0] && m[1] == args[1]));
                case "XM0029":
                    return List(code, _adjustments.Where(a => a.Service).Select(a => a.Line()));
                case "XM0030":
                    return List(code, _adjustments.Where(a => !a.Service).Select(a => a.Line()));
                case "XM0002":
                    int channels;
                    if (args.Count != 1 || !int.TryParse(args[0], out channels))
                    {
                        return new[] { "XM0002 L" };
                    }

                    StreamChannels = channels;
                    return new[] { "XM0002 A" };
                default:
                    return null;
            }
        }

        /// <summary>
        /// "XP0600" reads the mode (0 user, 1 service); "XP0600 m" switches when the service
        /// commands are open: the balance restarts into the mode and announces itself.
        /// </summary>
        private IList<string> Mode(List<string> args)
        {
            if (args.Count == 0)
            {
                return new[] { "XP0600 A " + (ServiceMode ? 1 : 0) };
            }

            if (!_unlocked.Contains(4712))
            {
                return new[] { "EL" };
            }

            ServiceMode = args[0] == "1";
            return Restart();
        }

        private static IList<string> ReadOrWrite(string code, List<string> args, int[] values, int index)
        {
            int value;
            if (args.Count == 0)
            {
                return new[] { code + " A " + values[index] };
            }

            if (args.Count != 1 || !int.TryParse(args[0], out value))
            {
                return new[] { code + " L" };
            }

            values[index] = value;
            return new[] { code + " A" };
        }

        private static IList<string> WriteAll(string code, List<string> args, int[] values)
        {
            int[] parsed = new int[args.Count];
            if (args.Count != values.Length || args.Where((arg, i) => !int.TryParse(arg, out parsed[i])).Any())
            {
                return new[] { code + " L" };
            }

            parsed.CopyTo(values, 0);
            return new[] { code + " A" };
        }

        /// <summary>
        /// A list answer: one "B" line per entry, then "A".
        /// </summary>
        private static IList<string> List(string code, IEnumerable<string> entries)
        {
            return entries.Select(entry => code + " B " + entry).Concat(new[] { code + " A" }).ToList();
        }

        private static IList<string> Delete(string code, int removed)
        {
            return new[] { code + (removed > 0 ? " A" : " L") };
        }

        /// <summary>
        /// "XM1071 id name calibration default units wm env vr az rd": id 0 creates a profile; a name
        /// another profile has is refused.
        /// </summary>
        private IList<string> SaveProfile(List<string> args)
        {
            int[] numbers = new int[10];
            if (args.Count != 10 || args.Where((arg, i) => i != 1 && !int.TryParse(arg, out numbers[i])).Any())
            {
                return new[] { "XM1071 L" };
            }

            var profile = numbers[0] == 0 ? new Profile { Id = _nextProfileId } : Profiles.FirstOrDefault(p => p.Id == numbers[0]);
            if (profile == null || Profiles.Any(p => p != profile && p.Name == args[1]))
            {
                return new[] { "XM1071 L" };
            }

            if (numbers[0] == 0)
            {
                _nextProfileId++;
                Profiles.Add(profile);
            }

            profile.Name = args[1];
            profile.Values = numbers.Skip(2).ToArray();
            return new[] { "XM1071 A" };
        }

        /// <summary>
        /// "XM1073 id type certificate description date due 0 0 validity wm env vr az rd": id 0 adds a calibration,
        /// another id replaces that one.
        /// </summary>
        private IList<string> SaveCalibration(List<string> args)
        {
            int index = Calibrations.FindIndex(c => c[0] == args[0]);
            if (args.Count != 14 || (args[0] != "0" && index < 0))
            {
                return new[] { "XM1073 L" };
            }

            var calibration = args.ToArray();
            if (index < 0)
            {
                calibration[0] = (Calibrations.Select(c => int.Parse(c[0], CultureInfo.InvariantCulture)).DefaultIfEmpty().Max() + 1).ToString(CultureInfo.InvariantCulture);
                Calibrations.Add(calibration);
            }
            else
            {
                Calibrations[index] = calibration;
            }

            return new[] { "XM1073 A" };
        }

        /// <summary>
        /// "XM1075 profile index type certificate accuracy safety expansion tare tareUnit value
        /// unit": an entry of an existing profile, replacing the one of that index.
        /// </summary>
        private IList<string> SaveMinWeigh(List<string> args)
        {
            if (args.Count != 11 || !Profiles.Any(p => p.Id.ToString(CultureInfo.InvariantCulture) == args[0]))
            {
                return new[] { "XM1075 L" };
            }

            MinWeighs.RemoveAll(m => m[0] == args[0] && m[1] == args[1]);
            MinWeighs.Add(args.ToArray());
            return new[] { "XM1075 A" };
        }

        private static string MinWeighLine(string[] entry)
        {
            return string.Join(" ", entry.Select((value, i) => i == 3 ? Quote(string.Empty, value).Substring(1) : value));
        }

        private static decimal Pow10(int exponent)
        {
            decimal result = 1;
            for (int i = 0; i < exponent; i++)
            {
                result *= 10;
            }

            return result;
        }

        /// <summary>
        /// A tolerance profile: its calibration, default flag, unit bits and weighing settings.
        /// </summary>
        public class Profile
        {
            public int Id { get; set; }

            public string Name { get; set; }

            /// <summary>
            /// Calibration id, default (1), unit bits, weighing mode, environment, value release,
            /// auto zero, readability.
            /// </summary>
            public int[] Values { get; set; }

            public override string ToString()
            {
                return Id + " " + Quote(string.Empty, Name).Substring(1) + " " + string.Join(" ", Values);
            }
        }

        /// <summary>
        /// The adjustments in the order they were made, each filed under the mode the balance was in then, with its inclination
        /// and technician then.
        /// </summary>
        private sealed class AdjustmentList : Collection<Adjustment>
        {
            private readonly Balance _balance;

            public AdjustmentList(Balance balance)
            {
                _balance = balance;
            }

            protected override void InsertItem(int index, Adjustment item)
            {
                item.Service = _balance.ServiceMode;
                item.Inclination = _balance.Inclination;
                item.Technician = _balance.ServiceData["XM1003"];
                base.InsertItem(index, item);
            }
        }

        /// <summary>
        /// One adjustment: when, the temperature, the reference weight and the deviation found,
        /// and the weighing settings it was made with.
        /// </summary>
        private sealed class Adjustment
        {
            private readonly int _number;
            private readonly string _deviation;
            private readonly DateTime _time = DateTime.Now;
            private readonly decimal _temperature;
            private readonly decimal _referenceGram;
            private readonly int[] _settings;
            private readonly bool _external;

            /// <param name="external">Made with an external weight, not the built-in one.</param>
            public Adjustment(int number, string deviationText, decimal temperature, decimal referenceGram, int[] settings, bool external = false)
            {
                _number = number;
                _deviation = deviationText;
                _temperature = temperature;
                _referenceGram = referenceGram;
                _settings = (int[])settings.Clone();
                _external = external;
            }

            /// <summary>
            /// Made in service mode: listed with the service adjustments, else with the user adjustments.
            /// </summary>
            public bool Service { get; set; }

            /// <summary>
            /// The balance's inclination ("I28") when the adjustment was made.
            /// </summary>
            public int Inclination { get; set; }

            /// <summary>
            /// The technician the balance held ("XM1003", quoted) when the adjustment was made.
            /// </summary>
            public string Technician { get; set; }

            /// <summary>
            /// Group 0 type 1 (internal) or 3 (external, with weights), trigger 0, the time, both temperatures, the reference in
            /// milligram, the deviation, the settings, two reserved fields, the technician (in a service record the one the
            /// entry holds, else none) and the inclination as "I28" gives it.
            /// </summary>
            public string Line()
            {
                string temperature = _temperature.ToString(CultureInfo.InvariantCulture);
                return string.Join(" ", "0", _external ? 3 : 1, "0", _time.ToString("yyyy M d H m s", CultureInfo.InvariantCulture), temperature, temperature,
                    (_referenceGram * 1000).ToString(CultureInfo.InvariantCulture), _deviation,
                    _settings[0], _settings[1], _settings[2], _settings[3], Service ? "0 0 " + Technician : "0 0 \"\"", Inclination);
            }

            /// <summary>
            /// As a Tigris balance lists it: type 1 (sensitivity), trigger 1 (operator), the date and the time,
            /// both temperatures, the reference in gram, the deviation, the settings, two reserved fields, in a service
            /// record the technician, and the inclination (1 unchanged: in the working range or near its edge, 2 incorrect: outside it,
            /// 3 corrected: in the levelling range).
            /// </summary>
            public string TigrisLine(int decimals)
            {
                string temperature = _temperature.ToString(CultureInfo.InvariantCulture);
                return string.Join(" ", "1 1", _time.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture), temperature, temperature,
                    _referenceGram.ToString("F" + decimals, CultureInfo.InvariantCulture), _deviation,
                    _settings[0], _settings[1], _settings[2], _settings[3], Service ? "0 0 " + Technician : "0 0", Math.Max(1, Inclination));
            }

            public override string ToString()
            {
                return _number + (_external ? " external " : " internal ") + _deviation;
            }
        }
    }
}
