/*
 * Maps a balance model to its terminal models, returning the single name "AAT" for any model that
 * passes validation.
 */
using PRIRONOR.Calralio.Balance.TigrisBalances.XP;
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XA_Analytical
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
            // Accepts only strings of four or more characters that start with "X". For example,
            // "XA1" is rejected and "XA12" is accepted.
            if (systemModel.Length <= 3 || !systemModel.StartsWith("X"))
            {
                throw new ArgumentException("Unknown model " + systemModel);
            }

            return new List<string>() { "AAT" };
        }
    }
}
