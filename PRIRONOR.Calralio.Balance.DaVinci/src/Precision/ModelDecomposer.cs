/*
 * Maps precision balance model strings to bridge and terminal models and decides whether a model
 * is an approved variant, using only the prefix, second character and suffix of the string.
 */
using System;

namespace PRIRONOR.Calralio.Balance.DaVinci.Precision
{
    /// <summary>
    /// see "Communication Protocol for serial/ USB balances 0812"
    /// </summary>
    public class ModelDecomposer : ModelDecomposerBase, ISharedExtension
    {
        public ModelDecomposer(ICore core) : base(core)
        {
        }

        /// <summary>
        /// After pre-translation the first two characters are replaced by X, and P models also get
        /// a /01 suffix, e.g. XPE205 gives XE205/01 and XSE204 gives XE204.
        /// </summary>
        public override string GetBridgeModelByBalanceModel(string systemModel)
        {
            systemModel = PreTranslateSystemModel(systemModel);
            var bridgeModel = "X" + systemModel.Substring(2);
            if (systemModel.Substring(1, 1) == "P")
            {
                if (!(bridgeModel.Contains("/")))
                    bridgeModel = bridgeModel + "/";
                return bridgeModel + "01";
            }
            return bridgeModel;
        }

        public override string GetTerminalModelByBalanceModel(string systemModel)
        {
            if (string.IsNullOrEmpty(systemModel))
                throw new ArgumentNullException();
            if (systemModel.Length <= 3 || !systemModel.StartsWith("X"))
                throw new ArgumentException("Unknown model " + systemModel);
            // Only the second character decides: S gives SRPT and P gives PRPT, e.g. XSE204 gives
            // SRPT; anything else throws.
            switch (systemModel.Substring(1, 1))
            {
                case "S":
                    return "SRPT";
                case "P":
                    return "PRPT";
                default:
                    throw new ArgumentException("Unknown model " + systemModel);
            }
        }

        public override bool IsApprovedModel(string systemModel)
        {
            if (string.IsNullOrEmpty(systemModel)) throw new ArgumentNullException();
            // Suffix match only: XPE205/A, XPE205/M and XPE205/AC are approved, but XPE205/MA is
            // not.
            return systemModel.EndsWith("/A") || systemModel.EndsWith("/M") || systemModel.EndsWith("/AC");
        }
    }
}
