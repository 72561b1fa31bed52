/*
 * Gives every valid model the terminal candidates PPT and PPT/04, and the first becomes the single
 * terminal model. Null or empty input throws ArgumentNullException; a model of three or fewer
 * characters, or one not starting with X, throws ArgumentException.
 */
using PRIRONOR.Calralio.Balance.TigrisBalances.XP;
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XP_Precision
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
            return new List<string>() { "PPT", "PPT/04" };
        }
    }
}
