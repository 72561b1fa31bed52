/*
 * Maps balance model strings that begin with "WX" to their bridge model and terminal model, and
 * checks a reported terminal model against a balance model. The prefixes WXSS, WXTS, WXTJ and WXTP
 * get a terminal code. Plain WXS or WXT names are treated as bridge-only models with an empty
 * terminal model. Any other name throws ArgumentException.
 */
using System;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt
{
    public class ModelDecomposer : TigrisBalances.ModelDecomposer
    {
        public ModelDecomposer(ICore core)
            : base(core)
        {
        }

        public override string GetBridgeModelByBalanceModel(string systemModel)
        {
            if (string.IsNullOrEmpty(systemModel)) {
                throw new ArgumentNullException();
            }
            if (systemModel.Length < 6 || !systemModel.StartsWith("WX")) {
                throw new ArgumentException("Unknown model " + systemModel);
            }
            // The third character (S or T) is the mark that the bridge model repeats after the
            // leading digits of the suffix.
            string mark = systemModel[2].ToString();
            if (systemModel.StartsWith("WXSS") || systemModel.StartsWith("WXTS") || systemModel.StartsWith("WXTJ") || systemModel.StartsWith("WXTP")) {
                string postfix = systemModel.Substring(4);
                string result = "";
                // Copies the leading digits of the suffix, then inserts the mark before the first
                // non-digit or after the last digit. For example, "WXTS204DR" gives "WXT204TDR"
                // and "WXSS205" gives "WXS205S". The length check above keeps the suffix at least
                // two characters long.
                for (int i = 0; i != postfix.Length; ++i) {
                    if (char.IsDigit(postfix[i]) == false) {
                        result += mark + postfix.Substring(i);
                        break;
                    }
                    result += postfix[i];
                    if (i + 1 == postfix.Length) {
                        result += mark;
                    }
                }
                return systemModel.Substring(0, 3) + result;
            }
            else if (systemModel.StartsWith("WXS") || systemModel.StartsWith("WXT")) {
                // A name already in bridge form, such as "WXS205S", has the mark in its remainder
                // and is returned unchanged; a name without the mark falls through to the
                // exception.
                if (systemModel.Substring(3).Contains(mark)) {
                    return systemModel;
                }
            }
            throw new ArgumentException("Unknown model " + systemModel);
        }

        public override string GetTerminalModelByBalanceModel(string systemModel)
        {
            if (string.IsNullOrEmpty(systemModel)) {
                throw new ArgumentNullException();
            }
            if (systemModel.StartsWith("WXSS") || systemModel.StartsWith("WXTS")) {
                return "SWT";
            }
            else if (systemModel.StartsWith("WXTJ")) {
                return "JST";
            }
            else if (systemModel.StartsWith("WXTP")) {
                return "PWT";
            }
            else if (systemModel.StartsWith("WXS") || systemModel.StartsWith("WXT")) {
                // Bridge-only names map to an empty terminal model, so IsTerminalModelOk accepts
                // an empty reported terminal model for them.
                return string.Empty;
            }
            throw new ArgumentException("Unknown model " + systemModel);
        }

        public override bool IsTerminalModelOk(string terminalModel, string deviceModelName)
        {
            // Any failure, including an empty or unknown device model, is logged and reported as a
            // mismatch instead of propagating.
            try {
                return terminalModel == GetTerminalModelByBalanceModel(deviceModelName);
            } catch (Exception ex) {
                Logger logger = new Logger();
                logger.Error(ex.Message);
                return false;
            }
        }
    }
}
