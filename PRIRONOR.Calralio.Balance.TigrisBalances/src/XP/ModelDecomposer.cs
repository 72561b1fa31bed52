/*
 * Maps a system model string to a bridge model and to candidate terminal models, and checks a
 * terminal model against those candidates. The list method is virtual and holds the input
 * validation. The single-terminal method and the check method both call it, so a subclass changes
 * both by overriding only the list.
 */
using System;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XP
{
    public class ModelDecomposer : PRIRONOR.Calralio.Balance.TigrisBalances.ModelDecomposer
    {
        protected virtual string baseTerminalType => "PPT";

        public ModelDecomposer(ICore core) : base(core) { }

        public override string GetBridgeModelByBalanceModel(string systemModel)
        {
            // Drops the second character, so Remove(1, 1) needs at least two characters. The digit
            // scan then starts at index 2. Example: "XP205DR" becomes "X205DR" and the scan stops
            // at 'D' (index 4), giving "X205" and "DR". That suffix does not start with S, M, K or
            // L, and the dropped character was P, so the result is "X205TDR".
            string modelwithWOutBalanceType = systemModel.Remove(1, 1);
            int indexOfGroup = 2;
            for (; indexOfGroup < modelwithWOutBalanceType.Length; indexOfGroup++)
            {
                if (!Char.IsDigit(modelwithWOutBalanceType[indexOfGroup])) break;
            }
            string[] tmpName = { modelwithWOutBalanceType.Substring(0, indexOfGroup), modelwithWOutBalanceType.Substring(indexOfGroup) };
            if (tmpName[1].StartsWith("S") || tmpName[1].StartsWith("M") || tmpName[1].StartsWith("K") || tmpName[1].StartsWith("L")) return tmpName[0] + tmpName[1];
            if (systemModel.Substring(1, 1) == "P") return tmpName[0] + "T" + tmpName[1];
            return tmpName[0] + "B" + tmpName[1];
        }

        public override string GetTerminalModelByBalanceModel(string systemModel)
        {
            return GetTerminalModelsByBalanceModel(systemModel)[0]; // get first nominee
        }

        public virtual List<string> GetTerminalModelsByBalanceModel(string systemModel)
        {
            if (String.IsNullOrEmpty(systemModel))
            {
                throw new ArgumentNullException();
            }

            if (systemModel.Length <= 3 || !systemModel.StartsWith("X"))
            {
                throw new ArgumentException("Unknown model " + systemModel);
            }
            return new List<string>() { "" };// return List of possible terminals
        }

        public override bool IsTerminalModelOk(string terminalModel, string deviceModelName)
        {
            try
            {
                // Any exception, including an invalid system model, is logged and turned into
                // false. In this class the list holds one empty string, so only an empty
                // terminalModel matches unless a subclass overrides the list.
                return GetTerminalModelsByBalanceModel(deviceModelName).Contains(terminalModel); // deviceModelName is actually the systemModel
            }
            catch (Exception e)
            {
                var logger = new Logging.Logger();
                logger.Error(e.Message);
                return false;
            }
        }
    }
}
