/*
 * Chooses terminal candidates by the model suffix that follows the digit group. A suffix starting
 * with C, or with "/01", yields PCT and PCT/04; any other suffix yields PAT and PAT/04.
 */
using PRIRONOR.Calralio.Balance.TigrisBalances.XP;
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XP_Analytical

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

            // Uses the same shortening and digit scan as the bridge method: "XY123C" becomes
            // "X123C", the scan stops at index 4, and the suffix "C" selects PCT. An empty suffix
            // is replaced by a space so that tmp[0] exists and falls through to the PAT default.
            string tmp = systemModel.Remove(1, 1);
            int indexOfGroup = 2;
            for (; indexOfGroup < tmp.Length; indexOfGroup++)
            {
                if (!Char.IsDigit(tmp[indexOfGroup])) break;
            }
            tmp = tmp.Substring(indexOfGroup);
            if (tmp == String.Empty) tmp = " ";
            switch (tmp[0])
            {
                case 'C':
                    return new List<string>() { "PCT", "PCT/04" };
                case '/':
                    if (tmp.StartsWith("/01"))
                    {
                        return new List<string>() { "PCT", "PCT/04" };
                    }
                    break;
            }
            return new List<string>() { "PAT", "PAT/04" };
        }
    }
}
