/*
 * Checks the firmware update activity against zipped packages placed in the folder the firmware
 * archive reads its downloads from. Downloads finds that folder through a private static field,
 * read by reflection. Package writes one zip for each firmware. The tests then start the activity
 * and check which packages it offers and what reaches the instrument's program memory. The folder
 * on disk is shared between tests, so the empty-archive test deletes it first.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.FirmwareUpdate;
using PRIRONOR.Calralio.FirmwareUpdate;
using Xunit;

namespace PRIRONOR.Calralio.Balance.OemBalances.Tests
{
    public class FirmwareUpdateTests
    {
        /// <summary>
        /// These lines follow the S0 header in every package's .mot file, and the update test
        /// expects exactly them in program memory afterwards.
        /// </summary>
        private static readonly string[] Records = { "S1130000000102030405060708090A0B0C0D0E0F74", "S9030000FC" };

        /// <summary>
        /// The folder DSM downloads the packages of the device class's archive folder to.
        /// </summary>
        private static string Downloads => Path.Combine((string)typeof(FirmwareArchive).GetField("DownloadBaseDirectory", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null), "OemBalances");

        [Fact]
        public async Task FirmwareUpdate_OffersTheArchivesPackageForTheModulesHardware_AndProgramsTheChosenOne()
        {
            using (var program = new Program("JALRATO"))
            {
                await program.ConnectAsync();
                // The first package matches the connected module's hardware id; the second carries
                // another id and a higher version.
                Package(Downloads, "Fw1", program.Instrument.HardwareId, "3.2.0");
                Package(Downloads, "Fw2", "HW-0001", "9.9.9");

                var activity = await program.StartAsync<FirmwareUpdateBaseActivity>();
                Assert.Equal(FirmwareUpdaterState.SelectFirmware, activity.State);
                // Single proves that only the package for the module's own hardware is offered,
                // whatever its version.
                activity.SelectedFirmware = activity.Firmwares.Single();
                await activity.UpdateAsync();

                Assert.Equal("3.2.0", activity.SelectedFirmware.Version);
                Assert.Equal(FirmwareUpdaterState.UpdateCompleted, activity.State);
                Assert.Equal(Records, program.Instrument.ProgramMemory);
                // After programming, the instrument must have left its boot monitor.
                Assert.False(program.Instrument.InBootMonitor);
            }
        }

        [Fact]
        public async Task FirmwareUpdate_BeforeDsmHasDownloadedAnyPackage_OpensWithNoneToChoose()
        {
            using (var program = new Program("JALRATO"))
            {
                await program.ConnectAsync();
                // Deleting the folder recursively leaves the activity with no package, whatever
                // earlier tests wrote there.
                if (Directory.Exists(Downloads))
                {
                    Directory.Delete(Downloads, true);
                }

                var activity = await program.StartAsync<FirmwareUpdateBaseActivity>();

                Assert.Empty(activity.Firmwares);
            }
        }

        /// <summary>
        /// A zipped package: its folder holds the Motorola S-record file (whose S0 record names the hardware) and its
        /// version.xml.
        /// </summary>
        private static void Package(string folder, string name, string hardwareId, string version)
        {
            // The nested name/name folder matters because the zip is made from the outer folder
            // without its base directory, so the archive holds one folder with the .mot file and
            // version.xml.
            string source = Path.Combine(folder, "src", name, name);
            Directory.CreateDirectory(source);
            // Builds the S0 record's bytes: first a byte count covering the two address bytes, the
            // data and the checksum, then a zero address, then the hardware id's characters. For
            // HW-0001 the count is 7 + 3 = 10, written as 0A.
            var header = new byte[] { (byte)(hardwareId.Length + 3), 0, 0 }.Concat(hardwareId.Select(c => (byte)c)).ToList();
            // The S-record checksum is the ones' complement of the byte sum, and the cast to byte
            // keeps only its low byte.
            header.Add((byte)~header.Sum(b => b));
            // Each byte is written as two upper-case hex digits after S0, followed by the shared
            // records.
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
