// Stands in for a SICS balance (continued): a moisture analyzer, whose dryer unit heats to the temperature it is given
// ("XM0028 1 t 0", off with "XM0028 0") and reports its heating unit temperature ("HA24"), and the temperature of the
// calibration kit's contacts ("XP0163"); it counts the heater's operating time ("XM1061") and the door cycles ("XM1042",
// one each time the opened door is closed with "WS 0"), keeps its adjustment and temperature histories in its own record
// layout, and answers the terminal, memory, service counter and network commands. It switches its mode ("XP0600 m")
// without the XP command set opened first, and its level sensor ("XP0609") reads the analyzer's tilt and is adjusted
// from an inclined and a level reading. It adjusts with its built-in weight in service mode ("XP0602") as a MarcoPolo
// balance does, the adjustment going into the balance's adjustment list and, as its user adjustments ("C3", "XP0603")
// do too, into its own service or user adjustment history. Its "Z" zeroes a load within the zero range and
// takes a larger one on its pan as its tare (read back with "TA"), as the analyzer tares with it. Every answer is
// computed from the analyzer's state.
namespace SicsBalance
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public partial class Balance
    {
        private decimal _levelZero;
        private decimal _inclinedReading;
        private int _levelAdjustmentStep = -1;

        /// <summary>
        /// A moisture analyzer.
        /// </summary>
        public bool MoistureAnalyzer { get; set; }

        /// <summary>
        /// The temperature of the heating unit, in degrees Celsius.
        /// </summary>
        public decimal DryerUnitCelsius { get; set; } = 22.5m;

        /// <summary>
        /// The temperature the heater is switched on to; null while it is off.
        /// </summary>
        public decimal? HeaterTargetCelsius { get; private set; }

        /// <summary>
        /// The highest temperature the heater reaches (lower than the target when it is worn).
        /// </summary>
        public decimal HeaterMaximumCelsius { get; set; } = 250m;

        /// <summary>
        /// How far the heating unit warms up (heater on) or cools down (heater off, down to the ambient temperature)
        /// between two readings of its temperature.
        /// </summary>
        public decimal HeatingStepCelsius { get; set; } = 100m;

        public decimal CoolingStepCelsius { get; set; } = 20m;

        /// <summary>
        /// The temperature at the contacts of the calibration kit (the reference resistor reads as 130.45 °C); an
        /// open circuit (nothing mounted) reads high.
        /// </summary>
        public decimal ContactsCelsius { get; set; } = 250m;

        public int HeaterOperatingMinutes { get; set; } = 754;

        public DateTime HeaterOperatingSince { get; set; } = new DateTime(2020, 6, 1);

        public int DoorCycles { get; set; } = 1200;

        public DateTime DoorCyclesSince { get; set; } = new DateTime(2020, 6, 1);

        /// <summary>
        /// The analyzer's tilt, in degrees, as the technician sets it up (0 level).
        /// </summary>
        public decimal TiltDegrees { get; set; }

        /// <summary>
        /// What the level sensor reads on top of the tilt; the level sensor adjustment takes its level reading as the
        /// sensor's zero. Within the tolerance of that zero the sensor reports the analyzer level.
        /// </summary>
        public decimal LevelSensorOffsetDegrees { get; set; } = 0.4m;

        public decimal LevelToleranceDegrees { get; set; } = 0.1m;

        public bool LevelLight { get; private set; }

        public int TerminalMemoryBadBlocks { get; set; }

        public string ServiceCounter { get; set; } = "17";

        /// <summary>
        /// The network interfaces: name and MAC address.
        /// </summary>
        public List<string[]> NetworkInterfaces { get; } = new List<string[]> { new[] { "eth0", "00:1A:2B:3C:4D:5E" } };

        /// <summary>
        /// The records of the analyzer's histories in its own layout, by their list command: "XM0029" service and
        /// "XM0030" user adjustments, "XM0031" service and "XM0032" user temperature adjustments, "XM0034" user
        /// temperature tests; each record the 21 fields after the status.
        /// </summary>
        public Dictionary<string, List<string[]>> Histories { get; } = new Dictionary<string, List<string[]>>
        {
            ["XM0029"] = new List<string[]>(), ["XM0030"] = new List<string[]>(), ["XM0031"] = new List<string[]>(),
            ["XM0032"] = new List<string[]>(), ["XM0034"] = new List<string[]>()
        };

        /// <summary>
        /// The answers a moisture analyzer gives in its own way; null for every other command and for the other balances.
        /// </summary>
        private IList<string> MoistureAnalyzerAnswer(string code, List<string> args)
        {
            if (!MoistureAnalyzer)
            {
                return null;
            }

            if (Histories.ContainsKey(code))
            {
                return List(code, Histories[code].Select(record => string.Join(" ", record.Select(field => field.Contains(' ') || field.Length == 0 ? "\"" + field + "\"" : field))));
            }

            switch (code)
            {
                case "HA24":
                    return new[] { "HA24 A " + Celsius(HeatingUnitTemperature()) };
                case "XM0028":
                    return Heater(args);
                case "XP0163":
                    return new[] { "XP0163 A " + Celsius(ContactsCelsius) };
                case "XM1061":
                    return Counter(code, args, () => $"{HeaterOperatingMinutes / 60} {HeaterOperatingMinutes % 60} {Date(HeaterOperatingSince)}",
                        () => { HeaterOperatingMinutes = 0; HeaterOperatingSince = DateTime.Today; });
                case "XM1042":
                    return Counter(code, args, () => $"{DoorCycles} {Date(DoorCyclesSince)}", () => { DoorCycles = 0; DoorCyclesSince = DateTime.Today; });
                case "WS":
                    bool wasOpen = DoorsOpen.Any(open => open);
                    var answer = Doors(args);
                    if (wasOpen && !DoorsOpen.Any(open => open))
                    {
                        DoorCycles++;
                    }

                    return answer;
                case "XP0600":
                    if (args.Count != 1)
                    {
                        return null;
                    }

                    ServiceMode = args[0] == "1";
                    return Restart();
                case "XP0609":
                    return LevelSensor(args);
                case "XP0602":
                    return SensitivityAdjustment(code, args, () => ServiceInternalAdjustment(code));
                case "C3":
                    return SensitivityAdjustment(code, args, InternalAdjustment);
                case "XP0603":
                    return SensitivityAdjustment(code, args, () => IndustrialStandardAdjustment(args));
                case "Z" when Stable && Math.Abs(GrossGram) > CapacityGram / 50:
                    _tare = GrossGram - _zero;
                    return new[] { "Z A" };
                case "XA0001":
                    return new[] { "XA0001 A 0 " + TerminalMemoryBadBlocks };
                case "XP0323":
                    return new[] { Quote("XP0323 A", ServiceCounter) };
                case "XU1006":
                    return List(code, NetworkInterfaces.Select((nic, i) => i + " \"" + nic[0] + "\" \"" + nic[1] + "\""));
                case "XU0001":
                case "XU1007":
                    string failure;
                    return new[] { TerminalTestFailures.TryGetValue(code, out failure) ? code + " I " + failure : code + " A" };
                default:
                    return null;
            }
        }

        /// <summary>
        /// A sensitivity adjustment: when the balance takes it into its adjustment list, its record goes into the service
        /// ("XP0602") or the user history ("C3", "XP0603") in the analyzer's layout: method (1 built-in weight, 16 external
        /// weight), trigger 0 (manual), 0, the time, both temperatures, the reference weight in kilogram, the deviation
        /// factor found (the reading's relative error), the four weighing settings, two reserved fields, the technician
        /// ("XM1003") and the inclination state 1 (its level sensor is enabled).
        /// </summary>
        private IList<string> SensitivityAdjustment(string code, List<string> args, Func<IList<string>> adjust)
        {
            int count = _adjustments.Count;
            decimal reading = GrossGram - _zero, error = SensitivityError;
            var answer = adjust();
            if (_adjustments.Count > count)
            {
                bool external = code == "XP0603";
                decimal reference = external ? decimal.Parse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture) : InternalWeightGram;
                decimal factor = Math.Round(external ? reading / reference - 1 : error, 8);
                Histories[code == "XP0602" ? "XM0029" : "XM0030"].Add(new[] { external ? "16" : "1", "0", "0" }
                    .Concat(DateTime.Now.ToString("yyyy M d H m s", CultureInfo.InvariantCulture).Split(' '))
                    .Concat(new[] { TemperatureCelsius, TemperatureCelsius, reference / 1000, factor }.Select(value => value.ToString(CultureInfo.InvariantCulture)))
                    .Concat(WeighingSettings.Take(4).Select(setting => setting.ToString(CultureInfo.InvariantCulture)))
                    .Concat(new[] { "0", "0", ServiceData["XM1003"].Trim('"'), "1" }).ToArray());
            }

            return answer;
        }

        /// <summary>
        /// Each reading moves the heating unit one step towards the heater's target (at most its maximum), or, with the
        /// heater off, towards the ambient temperature.
        /// </summary>
        private decimal HeatingUnitTemperature()
        {
            if (HeaterTargetCelsius.HasValue)
            {
                decimal target = Math.Min(HeaterTargetCelsius.Value, HeaterMaximumCelsius);
                DryerUnitCelsius = DryerUnitCelsius < target ? Math.Min(target, DryerUnitCelsius + HeatingStepCelsius) : Math.Max(target, DryerUnitCelsius - CoolingStepCelsius);
            }
            else
            {
                DryerUnitCelsius = Math.Max(TemperatureCelsius, DryerUnitCelsius - CoolingStepCelsius);
            }

            return DryerUnitCelsius;
        }

        /// <summary>
        /// "XP0609" reads the level sensor's status: bit 0 valid, bit 1 level; during its adjustment 66 awaiting the
        /// inclined reading, 74 the level reading, 90 done. "XP0609 c" commands: 16/17 level light on/off, 240 restart
        /// (an unfinished adjustment is dropped), 226 then 29 start an adjustment, 162 takes the step's reading: first the
        /// inclined one, then the level one, which becomes the sensor's zero only if the analyzer was moved in between
        /// (by more than the tolerance); otherwise the sensor stays at that step.
        /// </summary>
        private IList<string> LevelSensor(List<string> args)
        {
            int command;
            decimal reading = TiltDegrees + LevelSensorOffsetDegrees;
            if (args.Count == 0)
            {
                int status = _levelAdjustmentStep > 0 ? new[] { 66, 74, 90 }[_levelAdjustmentStep - 1] : Math.Abs(reading - _levelZero) <= LevelToleranceDegrees ? 3 : 1;
                return new[] { "XP0609 A " + status };
            }

            if (args.Count != 1 || !int.TryParse(args[0], out command))
            {
                return new[] { "XP0609 L" };
            }

            switch (command)
            {
                case 16:
                case 17:
                    LevelLight = command == 16;
                    break;
                case 240:
                    _levelAdjustmentStep = -1;
                    break;
                case 226:
                    _levelAdjustmentStep = 0;
                    break;
                case 29 when _levelAdjustmentStep == 0:
                    _levelAdjustmentStep = 1;
                    break;
                case 162 when _levelAdjustmentStep == 1:
                    _inclinedReading = reading;
                    _levelAdjustmentStep = 2;
                    break;
                case 162 when _levelAdjustmentStep == 2:
                    if (Math.Abs(reading - _inclinedReading) > LevelToleranceDegrees)
                    {
                        _levelZero = reading;
                        _levelAdjustmentStep = 3;
                    }

                    break;
                default:
                    return new[] { "XP0609 I" };
            }

            return new[] { "XP0609 A" };
        }

        /// <summary>
        /// "XM0028 1 t 0" switches the heater on to t °C, "XM0028 0" off.
        /// </summary>
        private IList<string> Heater(List<string> args)
        {
            decimal target;
            if (args.Count == 1 && args[0] == "0")
            {
                HeaterTargetCelsius = null;
                return new[] { "XM0028 A" };
            }

            if (args.Count != 3 || args[0] != "1" || !decimal.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out target))
            {
                return new[] { "XM0028 L" };
            }

            HeaterTargetCelsius = target;
            return new[] { "XM0028 A" };
        }

        /// <summary>
        /// The read answer of a counter, or with the argument 0 its reset.
        /// </summary>
        private static IList<string> Counter(string code, List<string> args, Func<string> read, Action reset)
        {
            if (args.Count == 0)
            {
                return new[] { code + " A " + read() };
            }

            if (args.Count != 1 || args[0] != "0")
            {
                return new[] { code + " L" };
            }

            reset();
            return new[] { code + " A" };
        }

        private static string Date(DateTime date)
        {
            return date.Day + " " + date.Month + " " + date.Year;
        }

        private static string Celsius(decimal celsius)
        {
            return celsius.ToString("F2", CultureInfo.InvariantCulture);
        }
    }
}
