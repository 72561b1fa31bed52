/*
 * Each test builds a Program, connects the simulated instrument over its USB line and then drives
 * the application through its core, its current activity and that activity's view model, checking
 * what reaches the records and the store. The home tests check the data shown after a connect, how
 * a lost instrument session ends the connection through the heartbeat and releases the callers
 * waiting behind it, that a disposed connection stops the polling, and that the real connector
 * finds nothing when no instrument is attached. The service test runs a whole service, from
 * entering it on the instrument to finishing it on the home screen. Disposing the Program at the
 * end of each using block ends the run.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Ana.Connector;
using PRIRONOR.Calralio.Ana.DeReExcellence.Home;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Ana.Test;
using PRIRONOR.Calralio.Core.DeviceInfo;
using LarsInstrument;
using Xunit;

namespace PRIRONOR.Calralio.Ana.Tests
{
    public class LarsHomeTests
    {
        [Fact]
        public async Task Connect_LoadsTheInstrumentOnItsUsbLine_HomeScreenShowsItsInfoAndRecordsTheConnect()
        {
            using (var program = new Program())
            {
                await program.ConnectLarsInstrumentAsync();

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                Assert.Equal("DeReExcellence", program.Core.Context.DeviceInfo.Name);
                Assert.IsType<AnaUsbDevice>(program.Core.Context.Device);
                var home = Assert.IsType<HomeActivity>(program.Executor.CurrentActivity);
                // The view model's fields are read only once the home activity reports that it is
                // updated, since the instrument's data arrives after the connect returns.
                await Program.Until(() => home.IsUpdated);
                // A view model is looked up by the activity's full type name followed by
                // "ViewModel", with the activity itself passed as the "activity" argument.
                var viewModel = Assert.IsType<HomeActivityViewModel>(
                    program.Core.RetrieveInstance<IViewModel>(typeof(HomeActivity).FullName + "ViewModel", "activity", home));
                Assert.True(viewModel.IsConnectedAndUpdated);
                Assert.Equal("DX40", viewModel.BalanceModel);
                Assert.Equal(Program.LarsSerialNumber, viewModel.SerialNumber);
                Assert.Equal("Density", viewModel.InstrumentFamily);
                // The order matters: the instrument's own serial number comes first, then the
                // second module's.
                Assert.Equal(new[] { Program.LarsSerialNumber, "M987654321" }, viewModel.ModuleInfoList.Select(m => m.moduleSerialNumber));
                Assert.Equal("Ada Tech", viewModel.ServiceTechnicianName);
                // Single fails unless the connect wrote exactly one record, whose first field must
                // be the home activity's full type name.
                var record = program.Records.Texts.Single();
                Assert.Equal(typeof(HomeActivity).FullName, record[0]);
                Assert.Contains("DX40", record);
                Assert.Contains("M987654321", record);
            }
        }

        [Fact]
        public async Task InstrumentLosingTheSession_TheHeartbeatClosesTheConnection_HomeOffersTheReconnect()
        {
            using (var program = new Program())
            {
                await program.ConnectLarsInstrumentAsync();
                var home = (HomeActivity)program.Executor.CurrentActivity;
                var viewModel = (HomeActivityViewModel)program.Core.RetrieveInstance<IViewModel>(typeof(HomeActivity).FullName + "ViewModel", "activity", home);

                // Restart drops the instrument's session while the line stays open, so only a
                // failing heartbeat poll can move the core to Disconnected.
                program.LarsInstrument.Restart();

                await Program.Until(() => program.Core.CoreState == CoreState.Disconnected, 10);
                Assert.Null(program.Core.Connection);
                Assert.False(home.IsConnected);
                Assert.True(viewModel.IsNotConnected);
                Assert.True(viewModel.ReconnectCommand.CanExecute());
            }
        }

        [Fact]
        public async Task InstrumentLosingTheSession_CallsWaitingBehindTheFailingHeartbeat_AllEnd()
        {
            using (var program = new Program())
            {
                await program.ConnectLarsInstrumentAsync();
                var device = (AnaUsbDevice)program.Core.Context.Device;

                program.LarsInstrument.Restart();
                // Three callers ask in turn without pause, so two of them wait whenever the heartbeat polls.
                var callers = Task.WhenAll(Enumerable.Range(0, 3).Select(i => Task.Run(async () =>
                {
                    // Each caller keeps asking until the core is Disconnected, and after a failed
                    // call waits 10 ms before asking again, so the loop ends only once the
                    // disconnect is seen.
                    while (program.Core.CoreState != CoreState.Disconnected)
                    {
                        try
                        {
                            await device.GetServiceStateAsync(CancellationToken.None);
                        }
                        catch (Exception)
                        {
                            await Task.Delay(10);
                        }
                    }
                })));

                await Program.Until(() => program.Core.CoreState == CoreState.Disconnected, 10);
                // WhenAny returns the callers' task only if all three loops end within 5000 ms of
                // the disconnect; otherwise it returns the delay task and Assert.Same fails.
                Assert.Same(callers, await Task.WhenAny(callers, Task.Delay(5000)));
            }
        }

        [Fact]
        public async Task ConnectionDisposed_TheInstrumentStillAnswering_TheHeartbeatStopsPolling()
        {
            using (var program = new Program())
            {
                await program.ConnectLarsInstrumentAsync();

                program.Core.Connection.Dispose();
                // A poll under way as the connection is disposed ends first; the heartbeat polls every 5 s.
                await Task.Delay(1000);
                // The count is taken 1 s after the disposal, and the further 6 s cover more than
                // one 5 s heartbeat period, so an unchanged count means no poll reached the
                // instrument after that.
                int lines = program.LarsInstrument.ReceivedLines.Count;
                await Task.Delay(6000);

                Assert.Equal(lines, program.LarsInstrument.ReceivedLines.Count);
            }
        }

        [Fact]
        public async Task NoInstrumentOnTheUsb_TheConnectorFindsNone()
        {
            // Only the device descriptions named for this instrument are read, from the
            // Extension/Device folder beside the test binaries.
            var deviceInfos = new DeviceInfoReader().Read(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Extension", "Device")).DeviceInfos
                .Where(info => info.Name == "DeReExcellence");

            // The connector of part 014 (this assembly's AnaUsbConnector stands in for it in the other tests).
            var connector = (IConnector)Activator.CreateInstance(typeof(AnaUsbConnection).Assembly.GetType("PRIRONOR.Calralio.Ana.Connector.AnaUsbConnector"));

            // The connector is created by reflection from its full type name in the assembly that
            // holds AnaUsbConnection, and with no instrument attached FindDeviceAsync is expected
            // to give null.
            Assert.Null(await connector.FindDeviceAsync(CancellationToken.None, deviceInfos));
        }
    }

    public class LarsServiceTests
    {
        [Fact]
        public async Task Service_EntersServiceOnTheInstrument_FetchesItsReportsSendsThemAsServiceEventsAndLeaves()
        {
            using (var program = new Program())
            {
                await program.ConnectLarsInstrumentAsync();
                var report = Encoding.ASCII.GetBytes("%PDF density test");
                var service = await program.StartAsync<ServiceActivity>();
                var viewModel = Assert.IsType<ServiceActivityViewModel>(
                    program.Core.RetrieveInstance<IViewModel>(typeof(ServiceActivity).FullName + "ViewModel", "activity", service));

                // Starting the service first sends the technician's name to the instrument, and
                // only then does the activity report ReadyForService.
                viewModel.StartCommand.Execute();
                await Program.Until(() => service.ServiceState == ServiceState.ReadyForService);
                Assert.Equal("Ada Tech", program.LarsInstrument.Technician);
                // The instrument side starts the service, as the technician would on the device,
                // and the activity follows into ServiceInProgress.
                program.LarsInstrument.StartService();
                await Program.Until(() => service.ServiceState == ServiceState.ServiceInProgress);
                program.LarsInstrument.RunTest("Density.pdf", report);
                // A report whose name leads out of the output folder is neither written nor sent.
                program.LarsInstrument.RunTest("../Escape.pdf", report);
                // Finishing is refused while the service is in progress.
                Assert.False(viewModel.FinishCommand.CanExecute());
                program.LarsInstrument.EndService();

                // After EndService the activity fetches the reports, so it is given the longer
                // wait of 15 before it must be ReadyToFinish.
                await Program.Until(() => service.ServiceState == ServiceState.ReadyToFinish, 15);
                Assert.Equal(report, File.ReadAllBytes(Path.Combine(program.OutputPath, "Density.pdf")));
                // The escaping name would resolve to the folder above OutputPath, and no file may
                // appear there.
                Assert.False(File.Exists(Path.Combine(program.OutputPath, "..", "Escape.pdf")));
                var serviceEvent = program.Store.ServiceEvents.Single(e => e.EventName == "LARS: ServiceReport");
                // The service event points at the report under the ServiceReport folder, and the
                // store keeps the same bytes under that relative path.
                Assert.Equal(@"Calralio\ServiceReport\Density.pdf", serviceEvent.File);
                Assert.Equal(Program.LarsSerialNumber, serviceEvent.SerialNumber);
                Assert.Equal(report, program.Store.Files[@"ServiceReport\Density.pdf"]);
                Assert.Equal(Instrument.NoService, program.LarsInstrument.ServiceState);
                // The service closes the connection when it leaves the service.
                await Program.Until(() => program.Core.CoreState == CoreState.Disconnected);

                // Finishing is allowed once the service has ended and the connection has closed,
                // and executing it brings back the home activity.
                Assert.True(viewModel.FinishCommand.CanExecute());
                viewModel.FinishCommand.Execute();
                // The service completes, and the home screen is shown again.
                await Program.Until(() => program.Executor.CurrentActivity is HomeActivity);
            }
        }
    }
}
