// Stands in for a SICS balance (continued): a modular laboratory balance, made of a weighing bridge
// and a terminal and possibly further modules (dosing unit, sample changer, multi-channel pipetting
// module), each identified by "I14"; its service commands (adjustments, alibi memory, the modules'
// motors and serial numbers) answer from the balance's state.
namespace SicsBalance
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public partial class Balance
    {
        /// <summary>
        /// The components of a modular balance, each as the categories of "I14 n": role (e.g.
        /// "Bridge", "Terminal", "PowderDosing", "SampleChanger", "MCP-R"), model, type, software
        /// version, serial number, type definition number. Empty: the balance is one compact unit.
        /// </summary>
        public List<string[]> Modules { get; } = new List<string[]>();

        /// <summary>
        /// "XP0706": the EAROM's page error words (the second: bit 0 set when the cell data pages
        /// are corrupt, any other bit the date pages); "XP0706 pages..." formats them.
        /// </summary>
        public int[] CorruptEaromPages { get; set; } = { 0, 0 };

        /// <summary>
        /// The service data a modular balance keeps, each as the fields of its read answer: the
        /// service dates (day month year; XM1000 battery change, XM1001 last, XM1002 next service),
        /// the technician (XM1003), cell (XP0305), analog board (XP0362), load cell material
        /// (XP0307), production date (XP0306), cluster (XP0314), standard calibration weight
        /// (XP0215). A write of the same command replaces the fields.
        /// </summary>
        public Dictionary<string, string> ServiceData { get; } = new Dictionary<string, string>
        {
            ["XM1000"] = "0 0 0",
            ["XM1001"] = "0 0 0",
            ["XM1002"] = "0 0 0",
            ["XM1003"] = "\"\"",
            ["XP0305"] = "\"C1234567\"",
            ["XP0362"] = "\"P7654321\"",
            ["XP0307"] = "\"30012345\"",
            ["XP0306"] = "1 6 2020",
            ["XP0314"] = "\"A\"",
            ["XP0215"] = "200.0000 g",
        };

        /// <summary>
        /// The service provider's address lines (XM1015).
        /// </summary>
        public string[] ServiceProviderAddress { get; } = new string[8];

        /// <summary>
        /// The states of the adjustments (XP0207 production linearization, XP0208 production,
        /// XP0209 user, XP0216 standard calibration): true when adjusted.
        /// </summary>
        public Dictionary<string, bool> Adjusted { get; } = new Dictionary<string, bool>
        {
            ["XP0207"] = true, ["XP0208"] = true, ["XP0209"] = false, ["XP0216"] = true
        };

        /// <summary>
        /// The answers of a modular laboratory balance; null for the commands it shares with the
        /// others and for a compact balance.
        /// </summary>
        private IList<string> ModularAnswer(string code, List<string> args)
        {
            if (Modules.Count == 0)
            {
                return null;
            }

            if (ServiceData.ContainsKey(code))
            {
                if (args.Count > 0)
                {
                    ServiceData[code] = string.Join(" ", args.Select(a => code == "XM1003" ? "\"" + a + "\"" : a));
                    return new[] { code + " A" };
                }

                return new[] { code + " A " + ServiceData[code] };
            }

            switch (code)
            {
                case "XM1015":
                    if (args.Count == 2)
                    {
                        ServiceProviderAddress[int.Parse(args[0], CultureInfo.InvariantCulture)] = args[1];
                        return new[] { "XM1015 A" };
                    }

                    return ServiceProviderAddress.Select((line, i) => Quote("XM1015 " + (i < ServiceProviderAddress.Length - 1 ? "B " : "A ") + i, line ?? "")).ToList();
                case "XP0207":
                case "XP0208":
                case "XP0209":
                case "XP0216":
                    return new[] { code + " A 0 " + (Adjusted[code] ? "1" : "0") };
                case "XP2300":
                    return new[] { "XP2300 A 1 8" };
                case "XM1073":
                    return new[] { "XM1073 A" };
                case "XP0706":
                    if (args.Count == 0)
                    {
                        return new[] { "XP0706 A " + string.Join(" ", CorruptEaromPages) };
                    }

                    CorruptEaromPages = new int[CorruptEaromPages.Length];
                    return new[] { "XP0706 A" };
                default:
                    return null;
            }
        }

        private IList<string[]> Components()
        {
            return Modules.Count > 0
                ? (IList<string[]>)Modules
                : new[] { new[] { "Balance", Model, "Compact", SoftwareVersion, SerialNumber, TypeDefinitionNumber } };
        }
    }
}
