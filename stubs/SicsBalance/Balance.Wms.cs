// Stands in for a SICS balance (continued): an OEM weigh module of the WMS family, which lists its setting blocks
// ("XP1700", as a Tigris balance does) and runs the linearity adjustment of the method its block 7 is set to ("XP0605":
// 0 five points and 1 three points with the operator's weights, each step once its load is on the pan, 2 with the
// built-in weight). Every answer is computed from the balance's state.
namespace SicsBalance
{
    using System;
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
        /// zero, "3" to "6" one weight more each, "8" zero again), each once the operator has that load on the stable pan
        /// (see <see cref="LoadSteps"/>); at its end it corrects the sensitivity and is listed in the history.
        /// </summary>
        private IList<string> ExternalLinearityAdjustment(int weights)
        {
            var loads = new[] { 0m }.Concat(Enumerable.Range(1, weights).Select(n => CapacityGram * n / weights)).Concat(new[] { 0m }).ToList();
            var steps = new[] { 1 }.Concat(Enumerable.Range(3, weights)).Concat(new[] { 8 }).ToList();
            for (int i = 0; i < loads.Count; i++)
            {
                _loadSteps.Enqueue(Tuple.Create(loads[i], new[] { "XP0605 B " + steps[i] + " " + Format(loads[i]) }));
            }

            _loadStepsEnd = () => ExternalLinearityEnd("XP0605");
            return new[] { "XP0605 B" };
        }
    }
}
