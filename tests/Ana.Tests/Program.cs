using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using LarsInstrument;
using PRIRONOR.Calralio.Ana.Connector;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Sics.Connector;
using PRIRONOR.Calralio.Tests.Harness;

namespace PRIRONOR.Calralio.Ana.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views (see <see cref="BalanceProgram"/>), with the shipped
    /// device class files and the part's two assemblies, the balance libraries the pH meter builds on, the SICS and Ana
    /// connectors, the DSM stand-in knowing both instruments, a SICS pH meter stand-in on loopback and a LARS
    /// instrument stand-in on a pseudo-terminal.
    /// </summary>
    internal sealed class Program : BalanceProgram
    {
        public const string PhMeterSerialNumber = "PH12345678";
        public const string LarsSerialNumber = "B123456789";

        private readonly PtyInstrument _pty;

        public Program()
            : base("lars-", FilesOf(typeof(AnaUsbDevice), typeof(pHMeter.pHMeterDevice)), FilesOf(BalanceLibraries),
                new SicsBalance.Balance { Model = "PH60", SerialNumber = PhMeterSerialNumber, PhMeter = true },
                FilesOf(typeof(LanSicsConnector), typeof(AnaUsbConnection), typeof(Lance.Platform.Services.LarsComClient)))
        {
            PhMeter.Modules.Add(new[] { "Instrument", "pH meter PH60", "PH60", "1.2.0", PhMeterSerialNumber, "20.1.0.3" });
            PhMeter.Modules.Add(new[] { "Sensor", "pH module", "PHM", "1.0.4", "S000111222", "20.2.0.1" });
            LarsInstrument = new Instrument { InstrumentType = "DX40" };
            LarsInstrument.ModuleSerialNumbers[0] = LarsSerialNumber;
            LarsInstrument.ModuleSerialNumbers.Add("M987654321");
            _pty = new PtyInstrument(LarsInstrument);

            SignIn("<SkillSetAnalytics>True</SkillSetAnalytics>");
            Store.Devices.Add(new Device { Id = 7, SerialNumber = PhMeterSerialNumber, ModelName = "PH60", ModelType = "pH meter", CustomerId = "C1", CustomerName = "Lab One", SystemName = "S1" });
            Store.Devices.Add(new Device { Id = 8, SerialNumber = LarsSerialNumber, ModelName = "DX40", ModelType = "Density meter", CustomerId = "C1", CustomerName = "Lab One", SystemName = "S2" });
            // The records are also kept here to be read.
            RecordService.AddProcessor(Records);
        }

        /// <summary>
        /// The reports of the service go to a folder of this test run.
        /// </summary>
        public string OutputPath => BasePath + "Reports";

        public SicsBalance.Balance PhMeter => Instrument;

        public Instrument LarsInstrument { get; }

        public RecordTexts Records { get; } = new RecordTexts();

        public Task ConnectPhMeterAsync() => ConnectAsync();

        /// <summary>
        /// Started and bound to DSM, connected to the LARS instrument on its USB line.
        /// </summary>
        public async Task ConnectLarsInstrumentAsync()
        {
            await StartCoreAsync();
            await Core.ConnectAsync(CancellationToken.None, new AnaUsbConnector(_pty.SlaveName));
        }

        /// <summary>
        /// Waits until the condition holds (at most the seconds given).
        /// </summary>
        public static new Task Until(Func<bool> condition, int seconds = 5) => BalanceProgram.Until(condition, seconds);

        public override void SwitchOffInstrument()
        {
            base.SwitchOffInstrument();
            _pty.Dispose();
        }

        protected override void CopyDeviceClass(string file, string target)
        {
            File.WriteAllText(target, File.ReadAllText(file).Replace("Name=\"ExportOutputPath\" Value=\"Reports\"", "Name=\"ExportOutputPath\" Value=\"" + OutputPath + "\""));
        }
    }
}
