using System;
using System.Linq;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Sics.Connector;
using PRIRONOR.Calralio.Tests.Harness;

namespace PRIRONOR.Calralio.Balance.OemBalances.Tests
{
    /// <summary>
    /// The program as its bootstrapper joins it, without views (see <see cref="BalanceProgram"/>), with the OEM device
    /// class files and the part's assemblies, the DSM stand-in holding the module, and an OEM weigh module stand-in
    /// whose model is one of a family's models.
    /// </summary>
    internal sealed class Program : BalanceProgram
    {
        public const string SerialNumber = "W100200300";

        private static readonly Type[] Families =
        {
            typeof(ModelDecomposer), typeof(PBK.SerialComBalance), typeof(SELDEVEX.HomeActivity), typeof(CALDANOR.Adjustment.Standard.StandardAdjustment),
            typeof(TORDEVIO.Test.Eccentricity.ExternalEccentricityTestActivity), typeof(WMS.SerialComBalance), typeof(WMF.Configuration.LoadDataExecutable)
        };

        static Program()
        {
            WarmUp(Families.Concat(BalanceLibraries).Concat(new[] { typeof(LanSicsConnector) }).Select(t => t.Assembly));
        }

        public Program(string model, bool approved = false)
            : base("lars-oem-", FilesOf(Families), FilesOf(BalanceLibraries),
                new SicsBalance.Balance { Model = model, SerialNumber = SerialNumber, SoftwareVersion = "3.1.4", TypeDefinitionNumber = "2.7.1.8.2", Oem = true, Wms = model == "WMS", Tordevio = model == "TORDEVIO" })
        {
            // A weigh module is one weighing bridge.
            Instrument.Modules.Add(new[] { "Bridge", model, "WM", Instrument.SoftwareVersion, SerialNumber, Instrument.TypeDefinitionNumber });
            // The type data of the module: its type definition set and the customer data set (KD 2) whose "XP0335"
            // command tells whether the module is an approved one.
            WriteTypeData(new[] { "TB \"2.7.1.8.2\" \"" + model + "\" \"30000028\" 1 1 1 2021 31 12 9999 0 0" }, "KD 2", approved ? "XP0335 1" : "XP0335 0");
            SignIn("<SkillSetBalances>True</SkillSetBalances>", "Oda", "Service", "T7", "Service Two");
            Store.Devices.Add(new Device { Id = 28, SerialNumber = SerialNumber, ModelName = model, ModelType = "Balance", CustomerId = "C2", CustomerName = "Packaging Line", SystemName = "L1" });
        }

        /// <summary>
        /// Waits until the condition holds (at most five seconds).
        /// </summary>
        public static new System.Threading.Tasks.Task Until(Func<bool> condition, int seconds = 5) => BalanceProgram.Until(condition, seconds);
    }
}
