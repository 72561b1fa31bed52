// Stands in for a SICS balance (continued): an OEM weigh module of the WMS family, and likewise a MarcoPolo balance and a
// moisture analyzer, which list their setting blocks ("XP1700", as a Tigris balance does) and run the linearity adjustment
// of the method their block 7 is set to ("XP0605": 0 five points and 1 three points with the operator's weights, each
// step once its load is on the pan, 2 with the built-in weight); a WMS module also runs its external service sensitivity
// adjustment ("XP0601 w"). Every answer is computed from the balance's state.
namespace SicsBalance
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public partial class Balance
    {
        /// <summary>
        /// An OEM weigh module of the WMS family (an OEM one as well).
        /// </summary>
        public bool Wms { get; set; }

        /// <summary>
        /// The answers a WMS module, a MarcoPolo balance and a moisture analyzer give in the WMS way; null for every other
        /// command and for the other balances.
        /// </summary>
        private IList<string> WmsAnswer(string code, List<string> args)
        {
            if (Wms && code == "XP0601")
            {
                return WmsExternalSensitivityAdjustment(args);
            }

            if (!(Wms || MarcoPolo || MoistureAnalyzer) || args.Count != 0)
            {
                return null;
            }

            switch (code)
            {
                case "XP1700":
                    return Block(args);
                case "XP0605":
                    return SettingBlocks[7] == 2 ? LinearityAdjustment(code) : ExternalLinearityAdjustment(SettingBlocks[7] == 0 ? 4 : 2);
                default:
                    return null;
            }
        }

        /// <summary>
        /// "XP0601 w": in service mode, with the reference weight w (in gram) on the pan within its tolerance (as "XP0624"),
        /// the module takes the load as w and lists the adjustment in its history; it answers "B", then ends with the
        /// reference and the deviation it found. Outside the service mode or without the weight it refuses ("I").
        /// </summary>
        private IList<string> WmsExternalSensitivityAdjustment(List<string> args)
        {
            decimal reference;
            if (!ServiceMode || args.Count != 1 || !decimal.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out reference)
                || Math.Abs(LoadGram - reference) > reference / 1000)
            {
                return new[] { "XP0601 I" };
            }

            string deviation = Format(GrossGram - _zero - reference);
            _adjustments.Add(new Adjustment(_adjustments.Count + 1, deviation, TemperatureCelsius, reference, WeighingSettings, true));
            SensitivityError = AdjustedSensitivityError(reference);
            Adjusted["XP0208"] = true;
            return new[] { "XP0601 B", "XP0601 A " + Format(reference) + " " + deviation };
        }

        /// <summary>
        /// "XP0605" with the operator's weights, each the capacity's share: its steps, each with the load on the pan ("1"
        /// zero, "3" to "6" one weight more each, "8" zero again), each once the operator has that load on the stable pan
        /// (see <see cref="LoadSteps"/>; the first zero step is looked at with the answer, so that it is taken before the
        /// operator can load the first weight); at its end it corrects the sensitivity and is listed in the history.
        /// </summary>
        private IList<string> ExternalLinearityAdjustment(int weights)
        {
            var loads = new[] { 0m }.Concat(Enumerable.Range(1, weights).Select(n => CapacityGram * n / weights)).Concat(new[] { 0m }).ToList();
            var steps = new[] { 1 }.Concat(Enumerable.Range(3, weights)).Concat(new[] { 8 }).ToList();
            for (int i = 0; i < loads.Count; i++)
            {
                _loadSteps.Enqueue(Tuple.Create(loads[i], LinearityStep(steps[i], loads[i])));
            }

            _loadStepsEnd = () => ExternalLinearityEnd("XP0605");
            return new[] { "XP0605 B" }.Concat(LoadSteps()).ToList();
        }

        /// <summary>
        /// The line of an "XP0605" step with its load; none for a zero step ("1", "8") of a MarcoPolo balance, whose code
        /// reads no zero step ("1" is an error there, "8" a load).
        /// </summary>
        private string[] LinearityStep(int step, decimal load)
        {
            return MarcoPolo && (step == 1 || step == 8) ? new string[0] : new[] { "XP0605 B " + step + " " + Format(load) };
        }
    }
}
