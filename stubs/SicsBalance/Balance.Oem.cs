// Stands in for a SICS balance (continued): an OEM weigh module (a weighing bridge, see Modules), which tells its mode
// with "I26", switches it with "XP0600" without an unlocked command set, lists its component versions, reads its hardware
// identification once the boot monitor commands are open, and runs its own adjustment commands (linearity "XP0632", external service sensitivity "XP0624", external user sensitivity "C2" with
// the adjustment weight "M19", internal service sensitivity "XP0602" with the built-in weight (a WMF module's in the
// balances' default layout), factory zero "XP0620"/"XP0625"). A linearity adjustment with external weights (this
// module's "XP0632", a modular balance's "XP0622") asks for each load and goes on once the operator has it on the
// pan; the next command ends it. With step control on ("C5 1" for the user adjustment,
// "XP0620 1" for the service adjustments) the user adjustment waits for the operator ("C") to take its result and the
// service adjustments ("XP0623", "XP0624", "XP0632") until the pan is empty, going on with "C2 C"/"XP0623 C"/... Every
// answer is computed from the balance's state.
namespace SicsBalance
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public partial class Balance
    {
        /// <summary>
        /// An OEM weigh module.
        /// </summary>
        public bool Oem { get; set; }

        /// <summary>
        /// An OEM weigh module of the TORDEVIO family, which reads its linearity steps as a modular balance does ("R" a
        /// step done, the first one too).
        /// </summary>
        public bool Tordevio { get; set; }

        /// <summary>
        /// The external weight the user adjustment ("C2") expects on the pan, in gram.
        /// </summary>
        public decimal AdjustmentWeightGram { get; set; } = 100m;

        private bool _userStepControl;
        private bool _serviceStepControl;

        /// <summary>
        /// The step line of the adjustment that waits for the operator ("C"); null while none waits.
        /// </summary>
        private string _waitingStep;

        /// <summary>
        /// The answers an OEM weigh module gives in its own way; null for every other command and for the other balances.
        /// </summary>
        private IList<string> OemAnswer(string code, List<string> args)
        {
            if (!Oem)
            {
                return null;
            }

            switch (code)
            {
                case "I26":
                    return new[] { "I26 A " + (ServiceMode ? 2 : 0) };
                case "XP0600":
                    if (args.Count != 1)
                    {
                        return new[] { "XP0600 L" };
                    }

                    // The module switches at once and announces itself; the command sets opened stay open.
                    ServiceMode = args[0] == "1";
                    return new[] { Quote("I4 A", SerialNumber) };
                case "XM0021":
                    return new[] { "XM0021 B 1 Bridge " + SoftwareVersion, "XM0021 A 2 Cell " + TypeDefinitionNumber };
                case "XP3101":
                    return _unlocked.Contains(4715) ? new[] { Quote("XP3101 A", HardwareId) } : new[] { "XP3101 I" };
                case "M19":
                    return new[] { "M19 A " + Format(AdjustmentWeightGram) + " g" };
                case "C5":
                    _userStepControl = args.Count == 1 && args[0] == "1";
                    return new[] { "C5 A" };
                case "XP0620":
                    _serviceStepControl = args.Count == 1 && args[0] == "1";
                    return new[] { "XP0620 A" };
                case "XP0625":
                    return OemFactoryZero();
                case "XP0632":
                    return args.Count == 1 && args[0] == "C" ? OemContinue(code) : OemLinearityAdjustment(args);
                case "XP0624":
                    return args.Count == 1 && args[0] == "C" ? OemContinue(code) : OemExternalSensitivityAdjustment(args);
                case "C2":
                    return args.Count == 1 && args[0] == "C" ? OemContinue(code) : OemUserSensitivityAdjustment();
                case "XP0623":
                    return args.Count == 1 && args[0] == "C" ? OemContinue(code) : _serviceStepControl ? OemStandardAdjustment(args) : null;
                case "XP0602":
                    // In the module's layout of a step with its built-in weight ("R"), as its other adjustments' steps; a WMF
                    // module in the balances' default layout ("B n 0").
                    return Model == "WMF" ? ServiceInternalAdjustment(code) : ServiceInternalAdjustment(code, code + " B 1 R 0 \"\" " + Format(InternalWeightGram));
                default:
                    return null;
            }
        }

        private bool PanEmpty => Math.Abs(GrossGram - _zero) <= CapacityGram / 1000;

        /// <summary>
        /// "XP0625 1": sets the factory zero with an empty, stable pan; it needs the service commands ("E 0"), a stable
        /// reading ("E 2"). The steps come as "B n R/D x text y" lines.
        /// </summary>
        private IList<string> OemFactoryZero()
        {
            if (!_unlocked.Contains(4714))
            {
                return new[] { "XP0625 E 0" };
            }

            if (!Stable)
            {
                return new[] { "XP0625 E 2" };
            }

            _zero = GrossGram;
            return new[] { "XP0625 B", "XP0625 B 2 R 0 \"\" 0", "XP0625 B 3 D 0 \"\" 0", "XP0625 A" };
        }

        /// <summary>
        /// The load patterns of a linearity adjustment with two (three points) or four (five points) equal external
        /// weights: the weights put on one by one, then taken off, the first one first, then from the last one.
        /// </summary>
        private static readonly string[] ThreePoints = { "1+0", "1+2", "0+2", "0+0" };
        private static readonly string[] FivePoints = { "1+0+0+0", "1+2+0+0", "1+2+3+0", "1+2+3+4", "0+2+3+4", "0+2+3+0", "0+2+0+0", "0+0+0+0" };

        /// <summary>
        /// The load steps of the external linearity adjustment that waits for the operator, each as its load (gram) and
        /// the lines sent once that load is on the pan; and its end, run after the last step. Null while none waits.
        /// </summary>
        private readonly Queue<Tuple<decimal, string[]>> _loadSteps = new Queue<Tuple<decimal, string[]>>();
        private Func<string> _loadStepsEnd;

        /// <summary>
        /// "XP0632 method weight": in service mode with an empty pan the module linearizes itself with the operator's
        /// weights adding up to the reference weight, two (three points, methods 5 and 6) or four (five points, methods
        /// 2 and 3), see <see cref="ExternalLinearity"/>; the first weight's step of three points is marked "E" (an "R"
        /// there is the module's built-in weight), with five points and on a TORDEVIO module "R", as the other steps.
        /// Another method is refused ("L"); a load on the pan or a reference weight beyond its capacity fails it ("E 1").
        /// </summary>
        private IList<string> OemLinearityAdjustment(List<string> args)
        {
            decimal weight;
            if (!ServiceMode || args.Count != 2 || !decimal.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out weight))
            {
                return new[] { "XP0632 I" };
            }

            if (!new[] { "2", "3", "5", "6" }.Contains(args[0]))
            {
                return new[] { "XP0632 L" };
            }

            if (!PanEmpty || weight > CapacityGram)
            {
                return new[] { "XP0632 E 1" };
            }

            bool threePoints = args[0] == "5" || args[0] == "6";
            return ExternalLinearity("XP0632 B 1", threePoints ? ThreePoints : FivePoints, weight, threePoints && !Tordevio ? "E" : "R", () =>
            {
                Adjusted["XP0207"] = true;
                return ServiceAdjustmentEnd("XP0632");
            });
        }

        /// <summary>
        /// Starts a linearity adjustment with the operator's equal weights adding up to the total (gram): its answer
        /// asks for the first load ("prefix C 0 pattern load"); each step ("prefix R 0 pattern load", the first one
        /// marked as given) follows once the operator has its load on the stable pan, with the request of the next
        /// load (see <see cref="LoadSteps"/>), and the end after the last one.
        /// </summary>
        private IList<string> ExternalLinearity(string prefix, string[] patterns, decimal total, string firstMark, Func<string> end)
        {
            var loads = patterns.Select(pattern => pattern.Split('+').Count(slot => slot != "0") * total / (patterns.Length / 2)).ToList();
            for (int i = 0; i < patterns.Length; i++)
            {
                var lines = new List<string> { string.Join(" ", prefix, i == 0 ? firstMark : "R", "0", patterns[i], Format(loads[i])) };
                if (i + 1 < patterns.Length)
                {
                    lines.Add(string.Join(" ", prefix, "C 0", patterns[i + 1], Format(loads[i + 1])));
                }

                _loadSteps.Enqueue(Tuple.Create(loads[i], lines.ToArray()));
            }

            _loadStepsEnd = end;
            return new[] { prefix.Substring(0, prefix.IndexOf(' ')) + " B", string.Join(" ", prefix, "C 0", patterns[0], Format(loads[0])) };
        }

        /// <summary>
        /// The lines of the waiting linearity adjustment that are due now: those of its next load step once the operator
        /// has its load on the stable pan, its end after the last step, else none; null while no adjustment waits (the
        /// next command ends a waiting one, see <see cref="Answer"/>).
        /// </summary>
        public IList<string> LoadSteps()
        {
            lock (_lock)
            {
                if (_loadStepsEnd == null)
                {
                    return null;
                }

                if (_loadSteps.Count > 0)
                {
                    return Stable && Math.Abs(GrossGram - _zero - _loadSteps.Peek().Item1) <= CapacityGram / 1000 ? _loadSteps.Dequeue().Item2 : new string[0];
                }

                var end = new[] { _loadStepsEnd() };
                _loadStepsEnd = null;
                return end;
            }
        }

        /// <summary>
        /// "XP0624 weight": in service mode, with that weight (in gram) on the pan, the module takes it as its new
        /// sensitivity; without it the adjustment is out of sensitivity ("E 0").
        /// </summary>
        private IList<string> OemExternalSensitivityAdjustment(List<string> args)
        {
            decimal weight;
            if (!ServiceMode || args.Count != 1 || !decimal.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out weight))
            {
                return new[] { "XP0624 I" };
            }

            if (Math.Abs(LoadGram - weight) > weight / 1000)
            {
                return new[] { "XP0624 E 0" };
            }

            SensitivityError = AdjustedSensitivityError(weight);
            Adjusted["XP0208"] = true;
            return new[] { "XP0624 B", "XP0624 B 1 R 0 \"\" " + Format(weight), ServiceAdjustmentEnd("XP0624") };
        }

        /// <summary>
        /// The last line of a service adjustment: "A", or with step control "C", waiting for the operator.
        /// </summary>
        private string ServiceAdjustmentEnd(string code)
        {
            if (!_serviceStepControl)
            {
                return code + " A";
            }

            _waitingStep = code + " C";
            return _waitingStep;
        }

        /// <summary>
        /// "C2": the user adjustment with the adjustment weight on the pan; without it the module refuses ("I").
        /// </summary>
        private IList<string> OemUserSensitivityAdjustment()
        {
            if (Math.Abs(LoadGram - AdjustmentWeightGram) > AdjustmentWeightGram / 1000)
            {
                return new[] { "C2 B", "C2 I" };
            }

            SensitivityError = AdjustedSensitivityError(AdjustmentWeightGram);
            Adjusted["XP0209"] = true;
            if (_userStepControl)
            {
                // Waits with the deviation of the adjustment weight from the nominal one that is left after the adjustment.
                _waitingStep = "C2 C 1 R 0 \"\" " + Format(GrossGram - _zero - AdjustmentWeightGram);
                return new[] { "C2 B", _waitingStep };
            }

            return new[] { "C2 B", "C2 A" };
        }

        /// <summary>
        /// "XP0623 2 w" with step control: the standard adjustment with the reference weight w (in gram) on the stable
        /// pan (within 5 %), the steps (code, "R", reference, reading, deviation: 0 weight handled, 3 adjusting, 4
        /// adjusted), then it waits for the operator; without the weight it ends ("XP0623 I").
        /// </summary>
        private IList<string> OemStandardAdjustment(List<string> args)
        {
            decimal reference, reading;
            var refusal = StandardAdjustmentRefusal(args, out reference, out reading);
            if (refusal != null)
            {
                return refusal;
            }

            var lines = new List<string> { "XP0623 B" };
            _adjustments.Add(new Adjustment(_adjustments.Count + 1, Format(reading - reference), TemperatureCelsius, reference, WeighingSettings, true));
            lines.Add(string.Join(" ", "XP0623 B 0 R", Format(reference), Format(reading), Format(reading - reference)));
            lines.Add(string.Join(" ", "XP0623 B 3 R", Format(reference), Format(reading), Format(reading - reference)));
            SensitivityError = AdjustedSensitivityError(reference);
            Adjusted["XP0208"] = true;
            reading = GrossGram - _zero;
            lines.Add(string.Join(" ", "XP0623 B 4 R", Format(reference), Format(reading), Format(reading - reference)));
            _waitingStep = "XP0623 C";
            lines.Add(_waitingStep);
            return lines;
        }

        /// <summary>
        /// "C2 C"/"XP0623 C"/"XP0624 C"/"XP0632 C": the operator goes on; the user adjustment ends, a service adjustment
        /// once the pan is empty (else it waits again). Without a waiting adjustment of that command the balance cannot go on ("I").
        /// </summary>
        private IList<string> OemContinue(string code)
        {
            if (_waitingStep == null || !_waitingStep.StartsWith(code + " ", StringComparison.Ordinal))
            {
                return new[] { code + " I" };
            }

            if (code != "C2" && !PanEmpty)
            {
                return new[] { _waitingStep };
            }

            _waitingStep = null;
            return new[] { code + " A" };
        }
    }
}
