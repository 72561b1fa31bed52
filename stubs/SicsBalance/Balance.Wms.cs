// Stands in for a SICS balance (continued): an OEM weigh module of the WMS family, which lists its setting blocks
// ("XP1700", as a Tigris balance does) and runs the linearity adjustment of the method its block 7 is set to ("XP0605":
// 0 five points and 1 three points with the operator's weights, 2 with the built-in weight). Every answer is computed
// from the balance's state.
namespace SicsBalance
{
    using System.Collections.Generic;
    using System.Linq;

    public partial class Balance
    {
        /// <summary>
        /// An OEM weigh module of the WMS family (an OEM one as well).
        /// </summary>
        public bool Wms { get; set; }

        /// <summary>
        /// The answers a WMS module gives in its own way; null for every other command and for the other balances.
        /// </summary>
        private IList<string> WmsAnswer(string code, List<string> args)
        {
            if (!Wms || args.Count != 0)
            {
                return null;
            }

            switch (code)
            {
                case "XP1700":
                    return List(code, SettingBlocks.Select(block => block.Key + " " + block.Value));
                case "XP0605":
                    return SettingBlocks[7] == 2 ? LinearityAdjustment(code) : ExternalLinearityAdjustment(SettingBlocks[7] == 0 ? 4 : 2);
                default:
                    return null;
            }
        }

        /// <summary>
        /// "XP0605" with the operator's weights, each the capacity's share: its steps, each with the load on the pan ("1"
        /// zero, "3" to "6" one weight more each, "8" zero again); it corrects the sensitivity and is listed in the history.
        /// </summary>
        private IList<string> ExternalLinearityAdjustment(int weights)
        {
            var lines = new List<string> { "XP0605 B 1 " + Format(0m) };
            lines.AddRange(Enumerable.Range(1, weights).Select(n => "XP0605 B " + (n + 2) + " " + Format(CapacityGram * n / weights)));
            lines.AddRange(new[] { "XP0605 B 8 " + Format(0m), "XP0605 A" });
            _adjustments.Add(new Adjustment(_adjustments.Count + 1, Format(CapacityGram * SensitivityError), TemperatureCelsius, CapacityGram, WeighingSettings, true));
            SensitivityError = 0;
            return lines;
        }
    }
}
