/*
 * Exercises the Juno model line through its home screen, software update, service profile, serial
 * number and configuration report activities. Each test builds a Program for the Juno model and
 * prepares the balance's counters, settings or answers, or the archive folder, before connecting.
 * It then starts one menu activity and checks what the activity offers, its states, the settings
 * it writes to the balance and the records it leaves. The service profile tests loop over the
 * offered choices. Each pass opens the edit activity, checks the value saved by the pass before,
 * saves the next one through SaveAsync and waits for the home screen before the next pass.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.MarcoPolo.Juno;
using PRIRONOR.Calralio.Balance.MarcoPolo.Juno.FirmwareUpdate;
using PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Profile.EditServiceProfile;
using PRIRONOR.Calralio.Balance.Weighing;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Tests
{
    public class JunoTests
    {
        /// <summary>
        /// Program sets the balance's Juno flag only when it is given exactly this model.
        /// </summary>
        public const string Model = "JU204";

        [Fact]
        public async Task JunoHome_ShowsTheExtendedCountersOfTheBalance()
        {
            using (var program = new Program(Model))
            {
                // Counter rows are id, sub-index and value text. Row 25/2 has an unreadable value
                // and is left out, so a single interface usage counter remains.
                program.Instrument.Counters.Add(new[] { "22", "0", "1234.5 kg" });
                program.Instrument.Counters.Add(new[] { "25", "1", "3 120" });
                program.Instrument.Counters.Add(new[] { "25", "2", "broken" });
                program.Instrument.Counters.Add(new[] { "26", "0", "4" });
                program.Instrument.LftKeyPresses = 17;

                var home = await HomeTests.ConnectAsync<Juno.HomeActivity>(program);

                var viewModel = new Juno.HomeActivityViewModel(home, program.Core, null);
                // Row 22/0 gives the total load and row 26/0 the user count. The key presses come
                // from LftKeyPresses, apart from the counter rows.
                Assert.Equal("1234.5 kg", viewModel.TotalLoadSinceLastService);
                Assert.Equal("4", viewModel.NumberOfDifferentUsersLoggedIn);
                Assert.Equal("17", viewModel.LftKeyPressed);
                var counter = Assert.Single(viewModel.InterfaceUsageCounters);
                Assert.Equal(LogicalDevice.PcDirect, counter.LogicalDeviceID);
                // The single counter comes from row 25/1 ("3 120"): days in use is its second
                // part, 120, and the interface id ends with the sub-index 1.
                Assert.Equal("120", counter.DaysInUse);
                Assert.EndsWith(" 1", counter.PhysicalInterfaceID);
            }
        }

        [Fact]
        public async Task SoftwareUpdate_ListsThePackagesOfTheDeviceAndCopiesTheChosenOneToTheStoragePlace()
        {
            using (var program = new Program(Model))
            {
                string archive = Archive(program);
                // Only packages named for this device class, MarcoPoloJunoBalances, are listed, so
                // the "Other" file is ignored. The version 1.2 is the part after "_V".
                File.WriteAllText(Path.Combine(archive, "Release_MarcoPoloJunoBalances_V1.2.raucb"), "package");
                File.WriteAllText(Path.Combine(archive, "Release_OtherBalances_V9.0.raucb"), "other");
                string target = Path.Combine(program.UserFolder, "Stick");
                Directory.CreateDirectory(target);
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<FirmwareUpdateActivity>();
                var package = Assert.Single(activity.Firmwares);
                Assert.Equal("1.2", package.Version);
                activity.SelectedFirmware = package;
                // TargetPathName must name an existing folder; the next test checks the refusal.
                activity.TargetPathName = target;
                // The first Proceed copies the package to the target folder. The second Proceed
                // finishes and leaves the record with the firmware version.
                await activity.Proceed();

                Assert.Equal(FirmwareUpdateState.FirmwareDownloadDoneState, activity.ActFirmwareUpdateState);
                Assert.Equal("package", File.ReadAllText(Path.Combine(target, "Release_MarcoPoloJunoBalances_V1.2.raucb")));
                await activity.Proceed();
                await Program.Until(() => program.Records.Texts.Any(t => t[0] == typeof(FirmwareUpdateActivity).FullName));
                Assert.Equal("1.2", program.Records.Value(typeof(FirmwareUpdateActivity).FullName, "DrabeBex:FirmwareVersion"));
            }
        }

        [Fact]
        public async Task SoftwareUpdate_PackageAlreadyOnTheStoragePlaceIsNotOverwritten_NoPackageForTheDeviceIsReported()
        {
            using (var program = new Program(Model))
            {
                string archive = Archive(program);
                File.WriteAllText(Path.Combine(archive, "Release_MarcoPoloJunoBalances_V1.2.raucb"), "package");
                string target = Path.Combine(program.UserFolder, "Stick");
                Directory.CreateDirectory(target);
                // The target already holds a file of the same name with other content.
                File.WriteAllText(Path.Combine(target, "Release_MarcoPoloJunoBalances_V1.2.raucb"), "older");
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<FirmwareUpdateActivity>();
                activity.SelectedFirmware = activity.Firmwares.Single();
                // A folder that does not exist is refused with an ArgumentException.
                Assert.Throws<ArgumentException>(() => activity.TargetPathName = Path.Combine(target, "missing"));
                activity.TargetPathName = target;
                await activity.Proceed();
                // Proceed stops at FileAlreadyExistState and leaves the existing file's content as
                // it was.
                Assert.Equal(FirmwareUpdateState.FileAlreadyExistState, activity.ActFirmwareUpdateState);
                Assert.Equal("older", File.ReadAllText(Path.Combine(target, "Release_MarcoPoloJunoBalances_V1.2.raucb")));
                await activity.Proceed();

                // Deleting the only matching package makes the next start find none.
                File.Delete(Path.Combine(archive, "Release_MarcoPoloJunoBalances_V1.2.raucb"));
                // The next activity may only be started once the program is back on the Juno home
                // screen.
                await Program.Until(() => program.Executor.CurrentActivity is Juno.HomeActivity);
                var again = await program.StartActivityAsync<FirmwareUpdateActivity>();
                Assert.Equal(FirmwareUpdateState.NoFirmwareFoundState, again.ActFirmwareUpdateState);
            }
        }

        [Fact]
        public async Task SoftwareUpdate_WithoutTheArchiveFolderOnThisComputer_NoPackageForTheDeviceIsReported()
        {
            using (var program = new Program(Model))
            {
                // Archive is not called, so the Juno archive folder is missing.
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<FirmwareUpdateActivity>();
                Assert.Equal(FirmwareUpdateState.NoFirmwareFoundState, activity.ActFirmwareUpdateState);
            }
        }

        [Fact]
        public async Task ServiceProfile_EachOfferedEnvironmentAndWeighingModeIsSavedAsItsBitsCodeAndReadBack()
        {
            using (var program = new Program(Model))
            {
                await program.ConnectAsync();
                // The codes ("M01", "M02") each pair of offered settings is saved as: Percentage 2 and Normal 1, Counting 1 and Remote 5.
                var codes = new[] { new[] { 2, 1 }, new[] { 1, 5 } };
                // The loop runs one pass more than there are codes. The last pass only reads back
                // the pair saved by the pass before, then breaks.
                for (int offered = 0; offered <= codes.Length; offered++)
                {
                    var activity = await program.StartActivityAsync<EditServiceProfileActivity>();
                    // "XP0348 38", "XP0371 34", "XP0372 11" of the model's type data, as the SICS library reads their bits.
                    Assert.Equal(new[] { WeighingMode.Percentage, WeighingMode.FixedFilter, WeighingMode.PreloadPercentage }, activity.WModes);
                    Assert.Equal(new[] { EnvironmentMode.Stable, EnvironmentMode.Remote }, activity.EModes);
                    Assert.Equal(new[] { ValueRelease.VeryFast, ValueRelease.Medium, ValueRelease.Reliably }, activity.VReleases);
                    // The profile the balance holds ("XM1084"): at first weighing mode 0 and environment 2, then the pair saved last.
                    Assert.Equal(offered == 0 ? WeighingMode.NormalWeighing : activity.WModes[offered - 1], activity.SelectedWModes.Single());
                    Assert.Equal(offered == 0 ? EnvironmentMode.Medium : activity.EModes[offered - 1], activity.SelectedEModes.Single());
                    if (offered == codes.Length)
                    {
                        break;
                    }

                    // Pass 0 saves WModes[0] and EModes[0] and expects codes[0], {2, 1}. Pass 1
                    // reads that pair back, then saves WModes[1] and EModes[1] and expects {1, 5}.
                    activity.SelectedWModes[0] = activity.WModes[offered];
                    activity.SelectedEModes[0] = activity.EModes[offered];
                    await SaveAsync(activity);

                    // Take(2) compares the first two settings, the weighing mode and environment
                    // codes, with the pair's codes.
                    Assert.Equal(codes[offered], program.Instrument.WeighingSettings.Take(2));
                    // Finishing returns to the Juno home screen, and the next pass must start from
                    // there.
                    await Program.Until(() => program.Executor.CurrentActivity is Juno.HomeActivity);
                }
            }
        }

        [Fact]
        public async Task ServiceProfile_EachOfferedValueReleaseIsSavedAsItsBitsCodeAndReadBack()
        {
            using (var program = new Program(Model))
            {
                await program.ConnectAsync();
                // "XP0372 11": bits 0, 1 and 3, saved as "M29" 0, 1 and 3; the balance holds 1 at first.
                var codes = new[] { 0, 1, 3 };
                // Same pattern as the previous test: three saves, then one last pass that only
                // reads back.
                for (int offered = 0; offered <= codes.Length; offered++)
                {
                    var activity = await program.StartActivityAsync<EditServiceProfileActivity>();
                    // Pass 0 expects Fast, the value the balance holds before any save. Each later
                    // pass expects the release saved in the pass before.
                    Assert.Equal(offered == 0 ? ValueRelease.Fast : activity.VReleases[offered - 1], activity.SelectedVReleases.Single());
                    if (offered == codes.Length)
                    {
                        break;
                    }

                    activity.SelectedVReleases[0] = activity.VReleases[offered];
                    await SaveAsync(activity);

                    // Index 2 of the balance's settings holds the value release code.
                    Assert.Equal(codes[offered], program.Instrument.WeighingSettings[2]);
                    await Program.Until(() => program.Executor.CurrentActivity is Juno.HomeActivity);
                }
            }
        }

        [Fact]
        public async Task ServiceProfile_AfterTheAutomaticEnvironmentIsSaved_TheHomeScreenReadsTheBalancesStateAgain()
        {
            using (var program = new Program(Model))
            {
                var home = await HomeTests.ConnectAsync<Juno.HomeActivity>(program);
                var activity = await program.StartActivityAsync<EditServiceProfileActivity>();
                activity.SelectedEModes[0] = EnvironmentMode.Remote;
                await SaveAsync(activity);
                // Remote is saved as environment code 5.
                Assert.Equal(5, program.Instrument.WeighingSettings[1]);

                // The next menu item starts once the home screen the program returned to has read the balance's state.
                await program.StartActivityAsync<EditServiceProfileActivity>();
                // There is no Until here: the start above must itself have waited for the home
                // screen's new read.
                Assert.True(home.IsUpdated);
                Assert.Equal(EnvironmentMode.Remote, home.MarcoPoloBalanceState.WeighingSetting.EnvironmentMode);
            }
        }

        [Fact]
        public async Task ServiceProfile_TheOfferedPreloadPercentageIsSavedWithTheOtherChoicesKeepingTheBalancesWeighingMode_WhichTheRecordNames()
        {
            using (var program = new Program(Model))
            {
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<EditServiceProfileActivity>();
                // Bit 5 of "XP0348 38".
                activity.SelectedWModes[0] = WeighingMode.PreloadPercentage;
                activity.SelectedEModes[0] = EnvironmentMode.Stable;
                await SaveAsync(activity);

                // Weighing mode 0 (Universal) as the balance holds it, environment 1; the record names what was saved.
                Assert.Equal(new[] { 0, 1 }, program.Instrument.WeighingSettings.Take(2));
                var record = program.Records.Texts.Last(texts => texts[0] == typeof(EditServiceProfileActivity).FullName);
                // The record lists a label and then its value. SkipWhile finds the label and
                // Take(2) yields it with its value.
                Assert.Equal(new[] { "Weighing Mode", "Universal" }, record.SkipWhile(text => text != "Weighing Mode").Take(2));
            }
        }

        [Fact]
        public async Task SerialNumber_FromWeighingMode_OpensTheJunosOwnCommandsAndWritesTheNumberInServiceMode()
        {
            using (var program = new Program(Model))
            {
                await program.ConnectAsync();
                // The number is set after connecting, so the number the activity writes must
                // replace it.
                program.Instrument.SerialNumber = "B000000001";

                var activity = await program.StartActivityAsync<Inspection.SerialNumberActivity>();
                var finish = activity.Finish();
                // The flow is polled until it completes with the limit 30, then awaited so that
                // any exception it ended with is rethrown.
                await Program.Until(() => finish.IsCompleted, 30);
                await finish;

                Assert.Equal(BaseClasses.Inspection.SerialNumberState.Finished, activity.State);
                // The activity must have sent this exact line to the balance.
                Assert.Contains("XM0000 4716", program.Instrument.ReceivedLines);
                Assert.True(program.Instrument.ServiceMode);
                // The number written is the one the store's device entry carries.
                Assert.Equal(Program.SerialNumber, program.Instrument.SerialNumber);
            }
        }

        [Fact]
        public async Task InstrumentConfigurationReport_ShowsTheCalibrationOfEachOfTheThreeWeighingProfiles_AProfileWithoutOneHasNoDate()
        {
            using (var program = new Program(Model))
            {
                // A calibration row with certificate K-17 and its dates; only the first profile is
                // linked to it by the answer below.
                program.Instrument.Calibrations.Add(new[] { "4", "1", "K-17", "Routine", "01.03.2026", "01.03.2027", "0", "0", "2", "0", "2", "1", "0", "0" });
                // The first of the balance's own three weighing profiles is linked to the calibration.
                program.Instrument.Answer("XM1071 1 Profile1 4 1 2 0 2 1 0 0");
                // Grants the report right by adding DmsSetupReport to the View1 rights of the
                // signed-in user.
                program.Store.RightsManagementData["T1"] = program.Store.RightsManagementData["T1"].Replace("</View1>", "<DmsSetupReport>True</DmsSetupReport></View1>");
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<Juno.Report.WeighingSettingsReportActivity>();

                var profiles = activity.Report.Groups.Where(g => g.Key.StartsWith("WeighingProfile")).ToList();
                // Three weighing profile groups: the first shows the certificate, and the other
                // two show null.
                Assert.Equal(new[] { "K-17", null, null }, profiles.Select(g => g.Items.Single(i => i.Key == "CertificateID").ValueAsFound));
                // The expected date goes through ToShortDateString, so the check holds under any
                // culture. Unlinked profiles show the NA text.
                Assert.Equal(new[] { new DateTime(2026, 3, 1).ToShortDateString(), PRIRONOR.Calralio.Balance.Properties.Text.NA, PRIRONOR.Calralio.Balance.Properties.Text.NA },
                    profiles.Select(g => g.Items.Single(i => i.Key == "Actualcalibrationdate").ValueAsFound));
            }
        }

        /// <summary>
        /// The technician marks the profile passed instead of not applicable and finishes the screen.
        /// </summary>
        private static async Task SaveAsync(EditServiceProfileActivity activity)
        {
            activity.Checklist.Single().Options.Last().IsChecked = false;
            activity.Checklist.Single().Options.First().IsChecked = true;
            // Finish saves the selections to the balance and returns to the home screen, which the
            // callers wait for.
            await activity.Finish();
        }

        private static string Archive(Program program)
        {
            // The program's folder of instrument software, with the device class's archive folder ("Juno") in it.
            string archive = Path.Combine(program.UserFolder, @"Synerex Alnolor\DSM\Lars III\Data\Instrument SW", "Juno\\");
            // CreateDirectory succeeds when the folder already exists, so a test may call Archive
            // more than once.
            Directory.CreateDirectory(archive);
            return archive;
        }
    }
}
