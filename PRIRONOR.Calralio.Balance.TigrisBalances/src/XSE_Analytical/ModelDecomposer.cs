/*
 * Derives bridge and terminal models, inheriting straight from the shared decomposer rather than
 * the XP one. The bridge method works on the output of PreTranslateSystemModel. The terminal
 * method validates the raw input and returns SEAT for every valid model.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PRIRONOR.Calralio.Balance;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XSE_Analytical
{
    public class ModelDecomposer : PRIRONOR.Calralio.Balance.TigrisBalances.ModelDecomposer
    {
        public ModelDecomposer(ICore core) : base(core) { }

        public override string GetBridgeModelByBalanceModel(string systemModel)
        { 
            systemModel = PreTranslateSystemModel(systemModel);

            // Drops the second character by rebuilding the string from "X", then splits it at the
            // first non-digit found from index 2 on. Example: "XS205" gives "X205" and an empty
            // suffix; the second character is not P and the suffix lacks B, so the result is
            // "X205B". "XS205B" keeps its own B and also gives "X205B".
            string modelwithWOutBalanceType = "X" + systemModel.Substring(2);
            int indexOfGroup = 2;
            for (; indexOfGroup < modelwithWOutBalanceType.Length; indexOfGroup++)
            {
                if (!Char.IsDigit(modelwithWOutBalanceType[indexOfGroup])) break;
            }
            string[] tmpName = { modelwithWOutBalanceType.Substring(0, indexOfGroup), modelwithWOutBalanceType.Substring(indexOfGroup) };
            if (systemModel.Substring(1, 1) == "P") return tmpName[0] + "T" + tmpName[1];
            if (!tmpName[1].StartsWith("B")) return tmpName[0] + "B" + tmpName[1];
            return tmpName[0] + tmpName[1];
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public override string GetTerminalModelByBalanceModel(string systemModel)
        {
            if (String.IsNullOrEmpty(systemModel))
            {
                throw new ArgumentNullException();
            }
            if (systemModel.Length <= 3 || !systemModel.StartsWith("X"))
            {
                throw new ArgumentException("Unknown model " + systemModel);
            }
            return "SEAT";
        }
    }
}
