using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.FirmwareUpdate;
using Xunit;

namespace PRIRONOR.Calralio.Balance.OemBalances.Tests
{
    public class FirmwareUpdateTests
    {
        private static readonly string[] Records = { "S1130000000102030405060708090A0B0C0D0E0F74", "S9030000FC" };

        [Fact]
        public async Task FirmwareUpdate_ProgramsTheModuleWithTheArchivesPackageForItsHardware()
        {
            using (var program = new Program("JALRATO"))
            {
                await program.ConnectAsync();
                var updater = program.Device.GetInstance<IFirmwareUpdater>();
                var archive = program.Device.GetInstance<IFirmwareArchive>();
                // The packages DSM has downloaded for the device class's archive folder.
                string downloads = Path.Combine((string)typeof(FirmwareArchive).GetField("DownloadBaseDirectory", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null), "OemBalances");
                Package(downloads, "Fw1", program.Instrument.HardwareId, "3.2.0");
                Package(downloads, "Fw2", "HW-0001", "9.9.9");

                await updater.ProceedAsync(CancellationToken.None);
                await archive.InitializeAsync(updater.Identification, CancellationToken.None);
                updater.Firmware = archive.Firmwares.Single();
                await updater.ProceedAsync(CancellationToken.None);

                Assert.Equal("3.2.0", updater.Firmware.Version);
                Assert.Equal(FirmwareUpdaterState.UpdateCompleted, updater.State);
                Assert.Equal(Records, program.Instrument.ProgramMemory);
                Assert.False(program.Instrument.InBootMonitor);
            }
        }

        /// <summary>
        /// A zipped package: its folder holds the Motorola S-record file (whose S0 record names the hardware) and its
        /// version.xml.
        /// </summary>
        private static void Package(string folder, string name, string hardwareId, string version)
        {
            string source = Path.Combine(folder, "src", name, name);
            Directory.CreateDirectory(source);
            var header = new byte[] { (byte)(hardwareId.Length + 3), 0, 0 }.Concat(hardwareId.Select(c => (byte)c)).ToList();
            header.Add((byte)~header.Sum(b => b));
            File.WriteAllLines(Path.Combine(source, name + ".mot"), new[] { "S0" + string.Concat(header.Select(b => b.ToString("X2"))) }.Concat(Records));
            File.WriteAllLines(Path.Combine(source, "version.xml"), new[]
            {
                "<Firmware>", $"  <Name>{name}</Name>", $"  <Version>{version}</Version>", "  <ReleaseDate>2021-03-01</ReleaseDate>",
                "  <Remarks>-</Remarks>", $"  <HwId>{hardwareId}</HwId>", "</Firmware>"
            });
            ZipFile.CreateFromDirectory(Path.GetDirectoryName(source), Path.Combine(folder, name + ".zip"));
        }
    }
}
