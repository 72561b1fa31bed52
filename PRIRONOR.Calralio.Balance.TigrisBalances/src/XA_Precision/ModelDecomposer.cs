/*
 * Uses the same validation as the analytical decomposer, but every accepted model maps to the
 * single terminal model "APT".
 */
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XA_Precision
{
    public class ModelDecomposer : XP.ModelDecomposer
    {
        public ModelDecomposer(ICore core) : base(core)
        {
        }

        public override List<string> GetTerminalModelsByBalanceModel(string systemModel)
        {
            if (string.IsNullOrEmpty(systemModel))
            {
                throw new ArgumentNullException();
            }
            // An empty input has already thrown; strings of four or more characters that start
            // with "X" pass, and anything else throws ArgumentException.
            if (systemModel.Length <= 3 || !systemModel.StartsWith("X"))
            {
                throw new ArgumentException("Unknown model " + systemModel);
            }

            return new List<string>() { "APT" };
        }
    }
}
