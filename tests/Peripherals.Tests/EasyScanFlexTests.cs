/*
 * Drives the EasyScanFlex scanner classes end to end through a Program built for that model: each
 * test builds its own Program, connects, starts an activity, then checks both the activity and
 * what program.Instrument received or now holds. The home test reads the identification and the
 * connect record, the serial number tests write a number with the scanner present and after
 * SwitchOffInstrument, and the firmware tests first write zipped packages into the download folder
 * and then start FirmwareUpdateActivity, which lists them. Program.Dispose deletes the user
 * folder, so packages and records do not carry over between tests.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Peripherals.EasyScanFlex;
using PRIRONOR.Calralio.Peripherals.EasyScanFlex.FirmwareUpdate;
using PRIRONOR.Calralio.Peripherals.EasyScanFlex.SerialNumber;
using PRIRONOR.Calralio.Sics;
using Xunit;

namespace PRIRONOR.Calralio.Peripherals.Tests
{
    public class EasyScanFlexHomeTests
    {
        [Fact]
        public async Task Connect_LoadsTheScanner_HomeShowsItsIdentificationAndRecordsTheConnect()
        {
            using (var program = new Program(Program.EasyScanFlex))
            {
                await program.ConnectAsync();

                Assert.Equal("EasyScanFlex", program.Core.Context.DeviceInfo.Name);
                var home = Assert.IsType<HomeActivity>(program.Executor.CurrentActivity);
                // The connect record can arrive after ConnectAsync returns, so it is polled for
                // before Single below, which demands exactly one record.
                await Program.Until(() => program.Records.Texts.Count > 0);
                Assert.True(home.IsConnected);
                Assert.Equal(Program.EasyScanFlex, home.EasyScanState.InstrumentType);
                Assert.Equal("1.6.2", home.EasyScanState.SwVersion);
                Assert.Equal("11.4.0.2", home.EasyScanState.Tdnr);
                Assert.Equal(Program.SerialNumber, home.EasyScanState.SrNumber);
                var record = program.Records.Texts.Single();
                Assert.Equal(typeof(EasyScanState).FullName, record[0]);
                Assert.Equal("Base:Connect", record[1]);
                // "Scanner" is the module name Program adds to Instrument.Modules for any model
                // other than QL3, so it shows the record carries the module list.
                Assert.Contains("Scanner", record);
            }
        }
    }

    public class EasyScanFlexSerialNumberTests
    {
        [Fact]
        public async Task SerialNumber_WritesTheNewNumberIntoTheScanner_RestartsItAndRecordsIt()
        {
            using (var program = new Program(Program.EasyScanFlex))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<SerialNumberActivity>();
                Assert.Equal(Program.SerialNumber, activity.CurrentMainSerialNumber);

                activity.MainSerialNumber = "ESF_77";
                await activity.Finish();

                Assert.Equal(SerialNumberState.Finished, activity.State);
                Assert.Equal(ExecutorResult.Passed, activity.Result);
                Assert.Equal("ESF_77", program.Instrument.SerialNumber);
                // ReceivedLines keeps each line the instrument got, so this shows Finish reached
                // the scanner itself and not only the activity.
                Assert.Contains("XP0400", program.Instrument.ReceivedLines);
                var record = program.Records.Texts.Last();
                Assert.Equal(typeof(SerialNumberActivity).FullName, record[0]);
                Assert.Contains("ESF_77", record);
            }
        }

        [Fact]
        public async Task ScannerSwitchedOff_FinishFailsWithoutRecord()
        {
            using (var program = new Program(Program.EasyScanFlex))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<SerialNumberActivity>();
                // Counting the records now lets the end of the test prove that the failed Finish
                // wrote none.
                int records = program.Records.Texts.Count;
                // The setter refuses the slash at once with ArgumentException; the underscore form
                // set below is accepted.
                Assert.Throws<ArgumentException>(() => activity.MainSerialNumber = "ESF/77");

                activity.MainSerialNumber = "ESF_77";
                program.SwitchOffInstrument();
                // Unlike the QL3 activity, which ends in its Error state, this Finish throws once
                // the scanner is off and leaves the activity in Loading with its unsaved number.
                await Assert.ThrowsAnyAsync<Exception>(() => activity.Finish());

                Assert.Equal(SerialNumberState.Loading, activity.State);
                Assert.True(activity.HasUnsavedData);
                Assert.Equal(Program.SerialNumber, program.Instrument.SerialNumber);
                Assert.Equal(records, program.Records.Texts.Count);
            }
        }
    }

    public class EasyScanFlexFirmwareUpdateTests
    {
        /// <summary>
        /// The folder DSM downloads the EasyScanFlex firmware packages to (the device class's FirmwareArchive), read once the
        /// program has set the user's folders.
        /// </summary>
        private static string Downloads => Path.Combine((string)typeof(FirmwareArchive).GetField("DownloadBaseDirectory", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null), "EasyScanFlex");

        /// <summary>
        /// A zipped package: its folder holds the Motorola S-record file (unless left out) and its version.xml.
        /// </summary>
        private void Package(string name, string version, bool withFirmwareFile = true)
        {
            // Each package gets the layout Downloads/src/<name>/<name>; for "EsfFw21" the files
            // land in .../src/EsfFw21/EsfFw21.
            string source = Path.Combine(Downloads, "src", name, name);
            Directory.CreateDirectory(source);
            if (withFirmwareFile)
            {
                // The S-record lines only need to exist as a .mot file;
                // PackageWithoutItsFirmwareFile leaves the file out to make the start fail.
                File.WriteAllLines(Path.Combine(source, name + ".mot"), new[] { "S1130000000102030405060708090A0B0C0D0E0F74", "S9030000FC" });
            }

            File.WriteAllLines(Path.Combine(source, "version.xml"), new[]
            {
                "<Firmware>", $"  <Name>{name}</Name>", $"  <Version>{version}</Version>", "  <ReleaseDate>2022-06-15</ReleaseDate>",
                "  <Remarks>Scanner firmware</Remarks>", "  <HwId>ESF-HW-2</HwId>", "</Firmware>"
            });
            // CreateFromDirectory zips the contents of src/<name> without that folder itself, so
            // EsfFw21.zip holds EsfFw21/EsfFw21.mot and EsfFw21/version.xml and sits directly in
            // Downloads.
            ZipFile.CreateFromDirectory(Path.GetDirectoryName(source), Path.Combine(Downloads, name + ".zip"));
        }

        [Fact]
        public async Task FirmwareUpdate_GivesUpTheScannersLineForTheBootMonitor_AndOffersTheArchivesPackages()
        {
            using (var program = new Program(Program.EasyScanFlex))
            {
                // Both packages are written after the Program exists, since Downloads depends on
                // the folders it sets, and before the activity starts and lists the archive.
                Package("EsfFw21", "2.1.0");
                Package("EsfFw22", "2.2.0");
                await program.ConnectAsync();
                // The processor is taken before the activity starts, so its connection can still
                // be checked after the activity has given up the line.
                var processor = ((SicsConnection)program.Core.Connection).SicsProcessor;

                var activity = await program.StartAsync<FirmwareUpdateActivity>();

                Assert.Equal(FirmwareUpdaterState.CheckBootMonitor, activity.State);
                Assert.Equal(FirmwareUpdaterError.NoError, activity.ErrorState);
                Assert.False(processor.IsConnected);
                // Version is a string, so the sort is ordinal: "2.1.0" comes before "2.2.0", and
                // the test does not depend on the order the activity lists them in.
                var firmwares = activity.Firmwares.OrderBy(firmware => firmware.Version).ToList();
                Assert.Equal(new[] { "2.1.0", "2.2.0" }, firmwares.Select(firmware => firmware.Version));
                Assert.Equal(new[] { "EsfFw21", "EsfFw22" }, firmwares.Select(firmware => firmware.Name));
                // The release date written into version.xml is read back as a DateTime.
                Assert.Equal(new DateTime(2022, 6, 15), firmwares[0].ReleaseDate);
                Assert.EndsWith("EsfFw21.mot", firmwares[0].File);
            }
        }

        [Fact]
        public async Task PackageWithoutItsFirmwareFile_FailsTheStart()
        {
            using (var program = new Program(Program.EasyScanFlex))
            {
                Package("EsfFw21", "2.1.0", false);
                await program.ConnectAsync();

                // StartAsync wraps the failure; only its inner exception's type is checked.
                var e = await Assert.ThrowsAnyAsync<Exception>(() => program.StartAsync<FirmwareUpdateActivity>());

                Assert.IsType<InvalidOperationException>(e.InnerException);
            }
        }
    }
}
