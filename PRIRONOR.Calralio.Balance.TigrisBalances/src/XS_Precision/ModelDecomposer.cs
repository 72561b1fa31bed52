/*
 * Gives every valid model the terminal candidates SPT and SPT/02, and inherits the bridge mapping
 * and terminal check from the XP decomposer. Null or empty input throws ArgumentNullException; a
 * short model, or one not starting with X, throws ArgumentException.
 */
using PRIRONOR.Calralio.Balance.TigrisBalances.XP;
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XS_Precision
{
    public class ModelDecomposer : PRIRONOR.Calralio.Balance.TigrisBalances.XP.ModelDecomposer
    {
        public ModelDecomposer(ICore core) : base(core) { }

        public override List<string> GetTerminalModelsByBalanceModel(string systemModel)
        {
            if (String.IsNullOrEmpty(systemModel))
            {
                throw new ArgumentNullException();
            }
            if (systemModel.Length <= 3 || !systemModel.StartsWith("X"))
            {
                throw new ArgumentException("Unknown model " + systemModel);
            }
            return new List<string>() { "SPT", "SPT/02" };
        }
    }
}
