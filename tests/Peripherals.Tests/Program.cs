using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Tests.Harness;

namespace PRIRONOR.Calralio.Peripherals.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views (see <see cref="BalanceProgram"/>), with the part's
    /// device class files and family assemblies, the peripherals' library beside the balance libraries, the DSM stand-in
    /// knowing the peripheral, and the peripheral's stand-in (a QL3 pump module or an EasyScanFlex scanner speaking SICS).
    /// </summary>
    internal sealed class Program : BalanceProgram
    {
        public const string Ql3 = "QL3";
        public const string EasyScanFlex = "EasyScanFlex";
        public const string SerialNumber = "P0000815";

        /// <summary>
        /// The user's folders (application data: records, the firmware archive) of this test run; the firmware archive
        /// reads the folder once per process.
        /// </summary>
        public static readonly string UserFolder = Path.Combine(Path.GetTempPath(), "lars-peripherals-user-" + Process.GetCurrentProcess().Id);

        public Program(string model)
            : base("lars-peripherals-", FilesOf(typeof(Ql3PumpModule.ModelDecomposer), typeof(EasyScanFlex.ModelDecomposer)),
                FilesOf(new[] { typeof(PeripheralInstrumentData) }.Concat(BalanceLibraries).ToArray()),
                new SicsBalance.Balance
                {
                    Model = model, SerialNumber = SerialNumber, SoftwareVersion = "1.6.2", TypeDefinitionNumber = "11.4.0.2",
                    Ql3Pump = model == Ql3, EasyScan = model == EasyScanFlex
                },
                userFolder: UserFolder)
        {
            Instrument.Modules.Add(new[] { model == Ql3 ? "QL3 Pump" : "Scanner", model, model, Instrument.SoftwareVersion, SerialNumber, Instrument.TypeDefinitionNumber });
            SignIn("<SkillSetBalances>True</SkillSetBalances>");
            Store.Devices.Add(new Device { Id = 18, SerialNumber = SerialNumber, ModelName = model, ModelType = "Peripheral", CustomerId = "C1", CustomerName = "Lab One", SystemName = "Q1" });
            // The records are also kept here to be read.
            RecordService.AddProcessor(Records);
        }

        public RecordTexts Records { get; } = new RecordTexts(true);

        public override void Dispose()
        {
            base.Dispose();
            if (Directory.Exists(UserFolder))
            {
                Directory.Delete(UserFolder, true);
            }
        }
    }
}
