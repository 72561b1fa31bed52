/*
 * Runs the DFU firmware update activity of the default model against the program's balance. Each
 * test zips packages into the device class's download folder, connects, starts the update activity
 * from the menu and steps it with UpdateAsync. After each step it checks the activity's state,
 * offered firmware, checklist and instruction. Distribute writes a package folder with version.xml
 * and DFUUTIL.ini and zips it, so the activity finds packages as they lie after a download. With
 * no DFU device present, the tests that run the update end in an exception and the
 * NoDfuDeviceFound instruction.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.FirmwareUpdate;
using PRIRONOR.Calralio.Balance.MarcoPolo.Properties;
using PRIRONOR.Calralio.FirmwareUpdate;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Tests
{
    public class FirmwareTests
    {
        /// <summary>
        /// A firmware package as DSM distributes it: a zip in the device class's download folder with the package
        /// folder, its version.xml (for that hardware) and the DFU loader's DFUUTIL.ini.
        /// </summary>
        private static void Distribute(Program program, string package, string version, string hardwareId)
        {
            // The download folder belongs to the device class ("MarcoPolo") under the user folder.
            // The second test puts a zip here directly and the activity lists it, so this is where
            // packages are read from.
            string download = Path.Combine(program.UserFolder, @"Synerex Alnolor\DSM\Lars III\Data\Instrument SW", "MarcoPolo");
            // Each package gets its own source folder, so CreateFromDirectory zips only that
            // package. The zip's top entry is the package folder made on the next line, for
            // example Fw31/version.xml.
            string source = Path.Combine(program.UserFolder, "packages", package);
            Directory.CreateDirectory(Path.Combine(source, package));
            Directory.CreateDirectory(download);
            // HwId decides whether the package is offered. In the first test the Fw99 package,
            // made with "other hardware", is left out, so only 3.1 is listed.
            File.WriteAllLines(Path.Combine(source, package, "version.xml"), new[]
            {
                "<Firmware>", "  <Name>MarcoPolo</Name>", "  <Version>" + version + "</Version>", "  <ReleaseDate>2024-05-02T00:00:00</ReleaseDate>",
                "  <Remarks>-</Remarks>", "  <HwId>" + hardwareId + "</HwId>", "</Firmware>"
            });
            File.WriteAllText(Path.Combine(source, package, "DFUUTIL.ini"), "[DFU]");
            // CreateFromDirectory throws if the zip file already exists, so each package name can
            // be used only once per program.
            ZipFile.CreateFromDirectory(source, Path.Combine(download, package + ".zip"));
        }

        [Fact]
        public async Task DfuUpdate_OffersThePackagesOfTheBalancesHardware_WithoutADfuDeviceTheUpdateFails()
        {
            using (var program = new Program())
            {
                // Two packages, only the first matching the balance's hardware id, so the
                // Assert.Single below proves the hardware filter.
                Distribute(program, "Fw31", "3.1", Program.HardwareId);
                Distribute(program, "Fw99", "9.9", "other hardware");
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<FirmwareUpdateBaseActivity>();
                Assert.Equal(FirmwareUpdaterState.Ready, activity.State);
                activity.SelectedFirmware = Assert.Single(activity.Firmwares);
                Assert.Equal("3.1", activity.SelectedFirmware.Version);
                // Each UpdateAsync advances the activity one step: Ready to PlugUsb here, then
                // PrepareUpdateMode, then the download. The order of the calls below follows that
                // sequence.
                await activity.UpdateAsync();
                Assert.Equal(FirmwareUpdaterState.PlugUsb, activity.State);

                // A balance that is not approved is put into update mode by hand, as the checklist tells.
                await activity.UpdateAsync();
                Assert.Equal(FirmwareUpdaterState.PrepareUpdateMode, activity.State);
                // The manual route of a balance that is not approved shows five checklist entries.
                // The approved test expects no checklist at all.
                Assert.Equal(5, activity.Checklist.Count());

                // ThrowsAnyAsync accepts any exception type, because only the Failed state and the
                // instruction are checked afterwards.
                await Assert.ThrowsAnyAsync<System.Exception>(() => activity.UpdateAsync());
                Assert.Equal(FirmwareUpdaterState.Failed, activity.State);
                Assert.Equal(MarcoPoloText.NoDfuDeviceFound, activity.Instruction);
            }
        }

        [Fact]
        public async Task DfuUpdate_APackageWithoutItsVersionFileIsLeftOut_TheOthersAreOffered()
        {
            using (var program = new Program())
            {
                Distribute(program, "Fw31", "3.1", Program.HardwareId);
                string broken = Path.Combine(program.UserFolder, "broken");
                // The Fw30 package holds only DFUUTIL.ini and no version.xml. It is zipped from
                // its own folder, so the Fw31 package stays untouched.
                File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(broken, "Fw30")).FullName, "DFUUTIL.ini"), "[DFU]");
                ZipFile.CreateFromDirectory(broken, Path.Combine(program.UserFolder, @"Synerex Alnolor\DSM\Lars III\Data\Instrument SW", "MarcoPolo", "Fw30.zip"));
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<FirmwareUpdateBaseActivity>();
                // The broken package must not stop the listing: Fw31 is still the single offer.
                Assert.Equal("3.1", Assert.Single(activity.Firmwares).Version);
            }
        }

        [Fact]
        public async Task DfuUpdate_AnApprovedBalanceIsPutIntoUpdateModeByTheProgram()
        {
            // approved: true writes "XP0335 1" into the type data. That is what lets the program
            // switch the balance to update mode itself.
            using (var program = new Program(approved: true))
            {
                Distribute(program, "Fw31", "3.1", Program.HardwareId);
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<FirmwareUpdateBaseActivity>();
                activity.SelectedFirmware = Assert.Single(activity.Firmwares);
                await activity.UpdateAsync();
                Assert.Equal(FirmwareUpdaterState.PlugUsb, activity.State);

                // The balance leaves SICS for its update mode; without a DFU device the download then fails.
                await Assert.ThrowsAnyAsync<System.Exception>(() => activity.UpdateAsync());
                // Here there is no checklist step: the second UpdateAsync both puts the balance
                // into update mode and tries the download, which fails.
                Assert.True(program.Instrument.UpdateMode);
                Assert.Null(activity.Checklist);
                Assert.Equal(MarcoPoloText.NoDfuDeviceFound, activity.Instruction);
            }
        }
    }
}
