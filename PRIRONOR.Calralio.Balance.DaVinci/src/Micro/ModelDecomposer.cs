/*
 * Derives bridge and terminal model names from a balance model string and treats a model as
 * approved when it ends in "/A", "/M" or "/AC".
 */
using System;

namespace PRIRONOR.Calralio.Balance.DaVinci.Micro
{
    /// <summary>
    /// Model decomposer for Micro.
    /// </summary>
    public class ModelDecomposer : ModelDecomposerBase, ISharedExtension
    {
        /// <summary>
        /// Initializes a new instance of <see cref="ModelDecomposer" />
        /// </summary>
        /// <param name="core">Core to get base data from.</param>
        public ModelDecomposer(ICore core)
            : base(core)
        {
        }

        /// <inheritdoc />
        public override string GetBridgeModelByBalanceModel(string systemModel)
        {
            systemModel = PreTranslateSystemModel(systemModel);
            // After pre-translation, the first two characters are replaced by "X"; a model shorter
            // than two characters makes Substring throw.
            var result = "X" + systemModel.Substring(2);
            var pos = 2;
            // Scanning starts at index 2, so index 1 is always kept; e.g. "XP205DR" gives "X205DR"
            // and stops at 'D', pos 4.
            while (pos < result.Length && char.IsDigit(result[pos]))
            {
                pos++;
            }

            var begin = result.Substring(0, pos);
            var end = result.Substring(pos);
            // A 'P' at index 1 inserts "T" after the digits, otherwise "B": "XP205DR" becomes
            // "X205TDR".
            return systemModel.Substring(1, 1) == "P"
                ? begin + "T" + end
                : begin + "B" + end;
        }

        /// <inheritdoc />
        public override string GetTerminalModelByBalanceModel(string systemModel)
        {
            // Returned for every input.
            return "PRT";
        }

        /// <inheritdoc />
        public override bool IsApprovedModel(string systemModel)
        {
            // Null and empty input both throw.
            if (string.IsNullOrEmpty(systemModel))
            {
                throw new ArgumentNullException();
            }

            return systemModel.EndsWith("/A") || systemModel.EndsWith("/M") ||
                   systemModel.EndsWith("/AC");
        }
    }
}
