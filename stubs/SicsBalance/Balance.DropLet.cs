// Stands in for a SICS balance (continued): a DropLet balance (a pipette balance), a compact balance that keeps the service
// data of a modular one (see ServiceData; a test gives it its one component in Modules) and answers its own commands: its
// weighing range ("I26" 0 single, 2 dual; "XP0600 r" restarts into single (0) or dual (1) range and announces itself), the
// display key ("XM1070 k" presses key k, "XM1070" reads the last one), the pipette tolerance in percent ("LH01"), the service
// provider address ("XM1014"), its serial number ("XP0304 n", taken in the single range, the one a service program switches
// to), the adjustment weight ("M19") and its adjustments with an external weight: the user's with the
// adjustment weight ("C2") and the service's with a reference weight ("XP0601 w"), and whether its type data make it an approved
// balance ("XP0335"). Every answer is computed from its state.
namespace SicsBalance
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public partial class Balance
    {
        /// <summary>
        /// A DropLet balance.
        /// </summary>
        public bool DropLet { get; set; }

        /// <summary>
        /// The balance weighs in its dual range.
        /// </summary>
        public bool DualRange { get; set; }

        /// <summary>
        /// The display key last pressed ("XM1070 k"); empty before any.
        /// </summary>
        public string DisplayKey { get; private set; } = "";

        /// <summary>
        /// The pipette tolerance in percent ("LH01", entry 1).
        /// </summary>
        public int PipetteTolerance { get; set; } = 5;

        /// <summary>
        /// "XP0335": 1 when the balance's type data make it an approved balance, else 0.
        /// </summary>
        public int Approved { get; set; } = 1;

        /// <summary>
        /// The answers a DropLet balance gives in its own way; null for every other command and for the other balances.
        /// </summary>
        private IList<string> DropLetAnswer(string code, List<string> args)
        {
            if (!DropLet)
            {
                return null;
            }

            switch (code)
            {
                case "I26":
                    return new[] { "I26 A " + (DualRange ? 2 : 0) };
                case "XP0600":
                    if (args.Count != 1 || (args[0] != "0" && args[0] != "1"))
                    {
                        return new[] { "XP0600 L" };
                    }

                    DualRange = args[0] == "1";
                    return Restart();
                case "XM1070":
                    if (args.Count == 0)
                    {
                        return new[] { Quote("XM1070 A", DisplayKey) };
                    }

                    DisplayKey = args[0];
                    return new[] { "XM1070 A" };
                case "LH01":
                    int entry, tolerance;
                    if (args.Count == 0)
                    {
                        return new[] { "LH01 A 1 " + PipetteTolerance };
                    }

                    if (args.Count != 2 || !int.TryParse(args[0], out entry) || entry != 1 || !int.TryParse(args[1], out tolerance) || tolerance < 1 || tolerance > 99)
                    {
                        return new[] { "LH01 L" };
                    }

                    PipetteTolerance = tolerance;
                    return new[] { "LH01 A" };
                case "XP0304":
                    return WriteSerialNumber(args, !DualRange);
                case "XM1014":
                    return ServiceProviderAnswer(code, args);
                case "M19":
                    return new[] { "M19 A " + Format(AdjustmentWeightGram) + " g" };
                case "XP0335":
                    return Setting(code, args, v => Approved = v, Approved);
                case "XP0301":
                case "XP0303":
                    // The balance's one component (its row in Modules) takes the designation and the type definition number a
                    // type data load writes; the balance's own answer keeps them as well.
                    if (args.Count == 1)
                    {
                        Modules.ForEach(module => module[code == "XP0301" ? 1 : 5] = args[0]);
                    }

                    return null;
                case "C2":
                    return MarcoPoloAdjustment(code, AdjustmentWeightGram, Math.Abs(LoadGram - AdjustmentWeightGram) <= AdjustmentWeightGram / 1000,
                        code + " B " + Format(AdjustmentWeightGram) + " g");
                case "XP0601":
                    decimal reference;
                    if (args.Count != 1 || !decimal.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out reference) || reference <= 0)
                    {
                        return new[] { "XP0601 L" };
                    }

                    // The deviation the balance finds, in gram.
                    return MarcoPoloAdjustment(code, reference, Math.Abs(LoadGram - reference) <= reference / 100,
                        code + " B 1 " + Format(Math.Round(reference * SensitivityError, Decimals)));
                default:
                    return null;
            }
        }
    }
}
