/*
 * Covers the checkweigher's connection, authentication, calibration, and backup and restore, each
 * against a fresh Program whose Instrument, DSM folder and Store the tests seed and inspect.
 * Connection tests check the login with the user's level and that nothing is loaded when it fails.
 * Authentication tests check request and response codes. Calibration tests move order and result
 * files between the MiraCal folder and the checkweigher, either online or through files. Backup
 * tests round-trip a configuration file through a zip held in Store. WriteOrder is the shared
 * helper that drops order files where the calibration activity reads them.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Checkweigher.Authentication;
using PRIRONOR.Calralio.Checkweigher.Backup;
using PRIRONOR.Calralio.Checkweigher.Calibration;
using Xunit;

namespace PRIRONOR.Calralio.Checkweigher.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public async Task Connect_ReadsTheDeviceDataLogsInWithTheUsersLevelAndLoadsTheCheckweigher()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                Assert.Equal("Checkweigher", program.Core.Context.DeviceInfo.Name);
                // The serial number comes back from the connected device, so the device behind the
                // context is the one created with Program.SerialNumber.
                Assert.Equal(Program.SerialNumber, await program.Core.Context.Device.GetSerialNumberAsync(CancellationToken.None));
                // DSM skill 81000181 is access level Service3.
                Assert.Equal("Service3", program.Instrument.LoggedInLevel);
                // DeviceData is filled during connect, and its single lane is named Lane 1.
                Assert.Equal("Lane 1", ((CheckweigherConnection)program.Core.Connection).DeviceData.Lanes.Single().Text);
            }
        }

        [Fact]
        public async Task Connect_CheckweigherRefusesTheLogin_NothingIsLoaded()
        {
            using (var program = new Program())
            {
                // With a changed Secret the login is refused. ConnectAsync throws, the core stays
                // Ready with no context, and no level is logged in.
                program.Instrument.Secret = "another secret";

                await Assert.ThrowsAsync<InvalidOperationException>(() => program.ConnectAsync());

                Assert.Equal(CoreState.Ready, program.Core.CoreState);
                Assert.Null(program.Core.Context);
                Assert.Null(program.Instrument.LoggedInLevel);
            }
        }

        [Fact]
        public async Task UserWithoutServiceLevel_IsOfferedNoCheckweigherConnection()
        {
            using (var program = new Program(skill: "Balances"))
            {
                // The connector list is checked after the exception, so the exception alone is not
                // enough to pass the test.
                await Assert.ThrowsAsync<Core.ManagedExecution.ConfigurationException>(() => program.OpenConnectScreenAsync());

                Assert.DoesNotContain(program.Core.Connectors, connector => connector is CheckweigherConnector);
            }
        }
    }

    public class AuthenticationTests
    {
        [Fact]
        public async Task Authentication_GivesTheCodeTheCheckweigherAcceptsForTheUsersLevel()
        {
            // With this skill, the response code generated for the request is one that
            // AccessLevelFor maps to Service1.
            using (var program = new Program(skill: "81000183"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<AuthenticationActivity>();

                // Eight characters, the length the theory below shows is required.
                activity.RequestCode = "3FA91C07";
                activity.GenerateResponseCode();
                activity.Finish();

                Assert.Equal("Service1", program.Instrument.AccessLevelFor("3FA91C07", activity.ResponseCode));
                Assert.Equal(AuthenticationState.Finished, activity.State);
            }
        }

        [Fact]
        public async Task Authentication_ProceedWaitsForARequestCode()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<AuthenticationActivity>();
                // The screen is resolved by its full type name, with the activity passed as the
                // activity argument. Its Proceed command stays disabled until RequestCode is set.
                var screen = (AuthenticationActivityViewModel)program.Core.RetrieveInstance<IViewModel>(typeof(AuthenticationActivityViewModel).FullName, "activity", activity);

                Assert.False(screen.ProceedCommand.CanExecute());
                screen.RequestCode = "3FA91C07";
                Assert.True(screen.ProceedCommand.CanExecute());
            }
        }

        [Theory]
        [InlineData("3FA91C0")]
        [InlineData("3FA91C07A")]
        public async Task Authentication_RequestCodeNotOfEightCharacters_IsRefused(string requestCode)
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<AuthenticationActivity>();

                Assert.Throws<ArgumentException>(() => activity.RequestCode = requestCode);

                // A refused value leaves RequestCode empty rather than partly set.
                Assert.Equal("", activity.RequestCode);
            }
        }
    }

    public class CalibrationTests
    {
        [Fact]
        public async Task Calibration_Online_SendsTheOrderAndFetchesTheResultOnceTheCheckweigherHasRunIt()
        {
            using (var program = new Program())
            {
                // Lane 1 is given a deviation of 0.25, which later comes back in the result file
                // as Deviation 0.25.
                program.Instrument.Lanes["Lane 1"] = 0.25;
                await program.ConnectAsync();
                // A first calibration activity creates the order and is then cancelled. The second
                // one finds the order ready and runs in Online mode.
                await (await program.StartAsync<CalibrationActivity>()).CreateFakeOrder();
                await program.Executor.CancelAsync();
                var activity = await program.StartAsync<CalibrationActivity>();
                Assert.Equal(CalibrationActivityMode.Online, activity.Mode);
                Assert.Equal(CalibrationActivityState.OrderReady, activity.State);

                await activity.TransferOrder();
                Assert.Equal(CalibrationActivityState.OrderTransferred, activity.State);
                // The checkweigher has not run the order yet.
                await Assert.ThrowsAsync<InvalidOperationException>(() => activity.TransferResults());
                // The failed fetch leaves the state at NoResultsAvailable. RunOrders then runs the
                // transferred order, so the second fetch succeeds.
                Assert.Equal(CalibrationActivityState.NoResultsAvailable, activity.State);
                program.Instrument.RunOrders();
                await activity.TransferResults();

                Assert.Equal(CalibrationActivityState.ResultsTransferred, activity.State);
                // The result is stored under MiraCal/Results with the order's file name. One
                // result is confirmed back to the checkweigher, and Pending ends up empty.
                string result = File.ReadAllText(Path.Combine(program.DsmFolder, "MiraCal", "Results", activity.Calibration.Order.FileName));
                Assert.Contains("<Deviation>0.25</Deviation>", result);
                Assert.Single(program.Instrument.ConfirmedResults);
                Assert.Empty(Directory.GetFiles(Path.Combine(program.DsmFolder, "MiraCal", "Pending")));
            }
        }

        [Fact]
        public async Task Calibration_Offline_ExportsTheOrderToAFileAndImportsTheResult_NoFileIsRefused()
        {
            using (var program = new Program())
            {
                // Using StartAsync without ConnectAsync, plus LoadDeviceOffline, gives Manual
                // mode. The device is identified by the DSM record for the serial number.
                await program.StartAsync();
                program.Core.LoadDeviceOffline();
                await program.Core.ConfirmDeviceIdentification((await new Core.DSM.DsmService(program.ArmService).GetDsmDevices(Program.SerialNumber)).Single());
                WriteOrder(program, "O-7", Program.SerialNumber, DateTime.Now.AddDays(1));
                // O-8 belongs to another serial number, so the activity picks O-7.
                WriteOrder(program, "O-8", "CW9999", DateTime.Now.AddDays(1));
                var activity = await program.StartAsync<CalibrationActivity>();
                Assert.Equal(CalibrationActivityMode.Manual, activity.Mode);
                Assert.Equal("O-7", activity.Calibration.Order.OrderId);

                // An empty export path is refused before any transfer takes place.
                Assert.Throws<ArgumentException>(() => activity.OrderExportFile = "");
                string export = Path.Combine(program.DsmFolder, "export.xml");
                activity.OrderExportFile = export;
                // The offline transfer writes the order to export.xml, and that same file is
                // imported below as the result.
                await activity.TransferOrder();
                activity.ResultImportFile = Path.Combine(program.DsmFolder, "missing.xml");
                // A missing import file throws FileNotFoundException and sets
                // ResultTransferFailed. The activity can then be retried with another file.
                await Assert.ThrowsAsync<FileNotFoundException>(() => activity.TransferResults());
                Assert.Equal(CalibrationActivityState.ResultTransferFailed, activity.State);
                activity.ResultImportFile = export;
                await activity.TransferResults();

                Assert.Equal(CalibrationActivityState.ResultsTransferred, activity.State);
                // The imported file is copied into MiraCal/Results under its own name.
                Assert.True(File.Exists(Path.Combine(program.DsmFolder, "MiraCal", "Results", "export.xml")));
            }
        }

        [Fact]
        public async Task Calibration_ExpiredOrder_IsDeletedOnFinish()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // An expiry one day back puts the order into OrderExpired, where TransferOrder
                // throws. Finish then deletes the order, leaving no xml in MiraCal.
                WriteOrder(program, "O-1", Program.SerialNumber, DateTime.Now.AddDays(-1));
                var activity = await program.StartAsync<CalibrationActivity>();
                Assert.Equal(CalibrationActivityState.OrderExpired, activity.State);
                await Assert.ThrowsAsync<InvalidOperationException>(() => activity.TransferOrder());

                activity.Finish();

                Assert.Empty(Directory.GetFiles(Path.Combine(program.DsmFolder, "MiraCal"), "*.xml"));
            }
        }

        private static void WriteOrder(Program program, string orderId, string serialNumber, DateTime expirationDate)
        {
            // MiraCal is created if missing, and the order file is named after its id. The expiry
            // uses the sortable "s" format, such as yyyy-MM-ddTHH:mm:ss.
            Directory.CreateDirectory(Path.Combine(program.DsmFolder, "MiraCal"));
            File.WriteAllText(Path.Combine(program.DsmFolder, "MiraCal", orderId + ".xml"),
                $"<Order><OrderId>{orderId}</OrderId><SerialNumber>{serialNumber}</SerialNumber><ExpirationDate>{expirationDate:s}</ExpirationDate></Order>");
        }
    }

    public class BackupTests
    {
        [Fact]
        public async Task Backup_StoresTheCheckweighersAsFoundConfigurationInDsm()
        {
            using (var program = new Program())
            {
                // The recipes file is written into the HMI's Config folder before connecting, so
                // the backup finds it there.
                File.WriteAllText(Path.Combine(program.Instrument.Hmi, "Config", "Recipes.xml"), "<Recipes>A</Recipes>");
                await program.ConnectAsync();

                await new BackupManager(program.Core, program.ArmService).CreateBackup(BackupType.AsFound, "before repair", CancellationToken.None);

                // The service event is found by the name given to CreateBackup. Its File path
                // starts with Calralio\, and the rest is the key into Store.Files.
                var serviceEvent = program.Store.ServiceEvents.Single(e => e.EventName == "before repair");
                byte[] archive = program.Store.Files[serviceEvent.File.Substring(@"Calralio\".Length)];
                // The stored bytes form a zip, and its Recipes.xml entry holds the content as
                // found.
                using (var zip = new ZipArchive(new MemoryStream(archive)))
                using (var reader = new StreamReader(zip.Entries.Single(entry => entry.Name == "Recipes.xml").Open()))
                {
                    Assert.Equal("<Recipes>A</Recipes>", reader.ReadToEnd());
                }
            }
        }

        [Fact]
        public async Task Restore_DownloadsTheBackupFromDsmAndPutsItsFilesBackOnTheCheckweigher()
        {
            using (var program = new Program())
            {
                string recipes = Path.Combine(program.Instrument.Hmi, "Config", "Recipes.xml");
                File.WriteAllText(recipes, "<Recipes>A</Recipes>");
                await program.ConnectAsync();
                await new BackupManager(program.Core, program.ArmService).CreateBackup(BackupType.AsFound, "before repair", CancellationToken.None);
                // Changing the file after the backup lets the restore prove it put back the
                // backed-up content.
                File.WriteAllText(recipes, "<Recipes>B</Recipes>");

                var activity = await program.StartAsync<RestoreActivity>();
                var item = activity.ThisVisitItems.Single();
                // A backup starts out not downloaded, and Download runs before RestoreToDevice.
                Assert.False(item.IsDownloaded);
                await activity.Download(item);
                await activity.RestoreToDevice(item);

                Assert.Equal(RestoreActivityState.RestoringSucceeded, activity.State);
                Assert.Equal("<Recipes>A</Recipes>", File.ReadAllText(recipes));
            }
        }

        [Fact]
        public async Task Restore_BackupNotDownloaded_Fails()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                await new BackupManager(program.Core, program.ArmService).CreateBackup(BackupType.AsLeft, "after repair", CancellationToken.None);
                var activity = await program.StartAsync<RestoreActivity>();

                // Without Download, RestoreToDevice throws an IOException or a subtype, and the
                // state becomes RestoringFailed.
                await Assert.ThrowsAnyAsync<IOException>(() => activity.RestoreToDevice(activity.ThisVisitItems.Single()));

                Assert.Equal(RestoreActivityState.RestoringFailed, activity.State);
            }
        }
    }
}
