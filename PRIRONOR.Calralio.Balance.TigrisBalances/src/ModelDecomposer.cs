/*
 * Derives bridge and terminal model designations from a balance system model string, which must
 * start with "X" and be longer than three characters. The bridge methods first pass the model
 * through PreTranslateSystemModel, which may append "C" depending on the session technician. They
 * then split the rest, after the two-character prefix, into a digit run and a suffix. The terminal
 * lookup depends on the model's second character and the core's device name, and IsTerminalModelOk
 * compares against that result.
 */
using System;
using PRIRONOR.Calralio.Balance;

namespace PRIRONOR.Calralio.Balance.TigrisBalances
{
    public class ModelDecomposer : IModularBalanceModelDecomposer, ISharedExtension
    {
        private readonly ICore _core;

        public ModelDecomposer(ICore core)
        {
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }

            _core = core;
        }

        public bool IsApprovedModel(string systemModel)
        {
            if (string.IsNullOrEmpty(systemModel))
            {
                // Null or empty models throw ArgumentNullException here, as in the other entry
                // points.
                throw new ArgumentNullException();
            }

            // Only the suffixes /A, /M and /AC are accepted; e.g. "XP205/A" is approved and
            // "XP205" is not.
            return systemModel.EndsWith("/A") || systemModel.EndsWith("/M") || systemModel.EndsWith("/AC");
        }

        public virtual string GetBridgeModelByBalanceModel(string systemModel)
        {
            systemModel = PreTranslateSystemModel(systemModel);
            // The two-character prefix becomes "X", and the digit scan starts at index 2, so the
            // character right after "X" joins the prefix unchecked. For example, "XS1003S" gives
            // "X1003S"; the scan stops at "S", leaving intro "X1003" and model "S", and the result
            // is "X1003BS".
            string xxxModel = "X" + systemModel.Substring(2);
            int i = 2;
            for (; i < xxxModel.Length && char.IsDigit(xxxModel[i]); ++i)
            {
            }

            string intro = xxxModel.Substring(0, i);
            string model = xxxModel.Substring(i);
            // Models with P as the second character get T inserted, e.g. "XP205DR" becomes
            // "X205TDR", unless the suffix already starts with S, L, K or V.
            if (systemModel.Substring(1, 1) == "P")
            {
                // For Precision Tigris type is always T    ( except Vario, wich is V)
                if (model.StartsWith("S") || model.StartsWith("L") || model.StartsWith("K") || model.StartsWith("V"))
                {
                    return intro + model;
                }

                return intro + "T" + model;
            }

            return intro + "B" + model;
        }

        public virtual string GetBridgeModelByBalanceModelWildCard(string systemModel, int wildType = 0)
        {
            switch (wildType)
            {
                case 1:
                    systemModel = PreTranslateSystemModel(systemModel);
                    string xxxModel1 = "X" + systemModel.Substring(2);
                    int i1 = 2;
                    for (; i1 < xxxModel1.Length && char.IsDigit(xxxModel1[i1]); ++i1)
                    {
                    }

                    string intro1 = xxxModel1.Substring(0, i1);
                    if (systemModel.Substring(1, 1) == "P")
                    {
                        // Type 1 keeps only the digit prefix and puts a wildcard after the type
                        // letter.
                        return intro1 + "T*";
                    }
                    else
                    {
                        return intro1 + "B*";
                    }
                default:
                    systemModel = PreTranslateSystemModel(systemModel);
                    string xxxModel = "X" + systemModel.Substring(2);
                    int i = 2;
                    for (; i < xxxModel.Length && char.IsDigit(xxxModel[i]); ++i)
                    {
                    }

                    string intro = xxxModel.Substring(0, i);
                    string model = xxxModel.Substring(i);
                    // When the whole suffix is exactly V, /A or /M, the star goes before it:
                    // "XP205V" gives "X205*V". Otherwise the star trails, as in "XP205DR" giving
                    // "X205DR*".
                    if (model.Contains("V") || (model.Contains("/A") || model.Contains("/M")))
                    {
                        if (model == "V" || model == "/A" || model == "/M")
                        {
                            return intro + "*" + model; // There are balances like XPLV and there is no way to tell if V is terminal variant or static weighing unit variant -> add star.
                        }
                    }
                    return intro + model + "*";
            }
        }

        public virtual string GetTerminalModelByBalanceModel(string systemModel)
        {
            if (string.IsNullOrEmpty(systemModel))
            {
                throw new ArgumentNullException();
            }

            if (systemModel.Length <= 3 || !systemModel.StartsWith("X"))
            {
                throw new ArgumentException("Unknown model " + systemModel);
            }

            switch (systemModel.Substring(1, 1))
            {
                case "S":
                    return "SEAT";
                case "P":
                    // P models map to PEAT unless the core's device name contains "Precision", in
                    // which case they map to PEPT. Any other second character throws.
                    if (!_core.Context.DeviceInfo.Name.Contains("Precision"))
                    {
                        return "PEAT";
                    }
                    else
                    {
                        return "PEPT";
                    }
                default:
                    throw new ArgumentException("Unknown model " + systemModel);
            }
        }

        protected string PreTranslateSystemModel(string systemModel)
        {
            if (string.IsNullOrEmpty(systemModel))
            {
                throw new ArgumentNullException();
            }

            if (systemModel.Length <= 3 || !systemModel.StartsWith("X"))
            {
                throw new ArgumentException("Unknown model " + systemModel);
            }

            // An /A model becomes /AC when the session technician id starts with CN or CS, e.g.
            // "XP205/A" becomes "XP205/AC". The technician id must be non-null.
            if (systemModel.EndsWith("/A"))
            {
                string technicianid = _core.Session.User.TechnicianId;
                if (technicianid.StartsWith("CN") || technicianid.StartsWith("CS"))
                {
                    return systemModel + "C";
                }
            }

            return systemModel;
        }

        public virtual bool IsTerminalModelOk(string terminalModel, string deviceModelName)
        {
            // Device model names that are not recognised make this throw instead of returning
            // false.
            return terminalModel == GetTerminalModelByBalanceModel(deviceModelName);
        }
    }
}
