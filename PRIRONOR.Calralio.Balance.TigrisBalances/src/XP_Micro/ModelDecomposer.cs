/*
 * Gives every valid model the terminal candidates PAT and PAT/04. This validation rejects only
 * lengths below 3, so three-character models are accepted here, while the sibling decomposers
 * reject length 3 as well.
 */
using PRIRONOR.Calralio.Balance.TigrisBalances.XP;
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XP_Micro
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

            if (systemModel.Length < 3 || !systemModel.StartsWith("X"))
            {
                throw new ArgumentException("Unknown model " + systemModel);
            }

            return new List<string>() { "PAT", "PAT/04" };
        }
    }
}
