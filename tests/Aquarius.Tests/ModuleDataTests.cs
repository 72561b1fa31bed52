/*
 * Checks the activities that read and write Aquarius data against the instrument of the Program
 * fixture. Each test seeds instrument properties or files where needed, connects, starts one
 * activity and gives it a new value. It then checks both the activity's end state and what the
 * instrument holds afterwards. The tests cover the dDrive serial number (a write that succeeds and
 * one the device refuses), the burette volume, the dSens active time and its record, and the
 * service date. They also cover model type loading and its screen, a software update, the data
 * export workbook, a mainboard exchange and a terminal exchange. RecordLog is added to the record
 * service as a processor and collects the type of each record, so a test can check that a step
 * wrote its record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ModelType;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Tests
{
    public class ModuleDataTests
    {
        [Fact]
        public async Task DDriveSerialNumber_ReadsTheConnectedDriveAndWritesTheNewNumberToIt()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<Data.DDrive.SerialNumber.SerialNumberActivity>();

                // The activity offers one group holding one property; Single fails if there are
                // more of either.
                var serialNumber = activity.PropertiesToModify.Single().List.Single();
                Assert.Equal(Program.DDrive, serialNumber.CurrentValue);
                serialNumber.NewValue = "DD00000002";
                await activity.Execute();

                Assert.Equal(ModifyMultipleDataState.ReadyToFinish, activity.State);
                Assert.Equal("DD00000002", program.Instrument.Properties["Device.DDrive1.SerialNumber"].ValueString);
            }
        }

        [Fact]
        public async Task DDriveSerialNumber_DeviceRefusesTheWrite_EndsInError()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<Data.DDrive.SerialNumber.SerialNumberActivity>();
                // The instrument keeps the number as text; a number of another type it refuses.
                program.Instrument.Properties["Device.DDrive1.SerialNumber"] = new Evteto.MProperty { ValueInt32 = 1 };

                activity.PropertiesToModify.Single().List.Single().NewValue = "DD00000002";
                await activity.Execute();

                // A refused write must leave both the state and the result at Error.
                Assert.Equal(ModifyMultipleDataState.Error, activity.State);
                Assert.Equal(ExecutorResult.Error, activity.Result);
            }
        }

        [Fact]
        public async Task SetBuretteVolume_TheChosenVolumeIsWrittenAsItsMillilitres()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<Data.Burette.SetVolume.SetVolumeActivity>();

                // Cast to the enum property to reach its selection command; before the change the
                // volume shows as "10".
                var volume = (BaseClasses.Data.SingleEnumBaseDeviceProperty)activity.PropertiesToModify.Single().List.Single();
                Assert.Equal("10", volume.CurrentValue);
                // Choosing FiveML must end up as 5, the number of millilitres, in the Int32
                // property.
                volume.UpdateNewSelectedValueCommand.Execute(BaseClasses.Data.BuretteVolume.FiveML);
                await activity.Execute();

                Assert.Equal(ModifyMultipleDataState.ReadyToFinish, activity.State);
                Assert.Equal(5, program.Instrument.Properties["Device.Burette1.Volume"].ValueInt32);
            }
        }

        [Fact]
        public async Task DSensSetCounters_TheActiveTimeIsWrittenToTheSensorAsANumberWithDecimals()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<Data.DSensor.SetCounters.SetCountersActivity>();

                // Formatted with the current culture so the value reads as a user there would type
                // it, for example "12,5" or "12.5", whichever separator the machine uses.
                activity.PropertiesToModify.Single().List.Single().NewValue = (12.5).ToString(System.Globalization.CultureInfo.CurrentCulture);
                await activity.Execute();

                Assert.Equal(ModifyMultipleDataState.ReadyToFinish, activity.State);
                // The sensor keeps the time as a double with its decimals, here 12.5.
                Assert.Equal(12.5, program.Instrument.Properties["Device.Sensor1.ActiveTime"].ValueDouble);
            }
        }

        [Fact]
        public async Task DSensSetCounters_TheStepIsDoneOnlyOnceItsRecordIsWritten()
        {
            using (var program = new Program())
            {
                var records = new RecordLog();
                ((Calralio.Core.Record.RecordService)program.Container.GetInstance<Calralio.Record.IRecordService>()).AddProcessor(records);
                await program.ConnectAsync();
                var activity = await program.StartAsync<Data.DSensor.SetCounters.SetCountersActivity>();

                activity.PropertiesToModify.Single().List.Single().NewValue = "1";
                await activity.Execute();

                Assert.Equal(ModifyMultipleDataState.ReadyToFinish, activity.State);
                // By the time the state is ReadyToFinish, the activity's full name must already be
                // among the processed record types.
                Assert.Contains(typeof(Data.DSensor.SetCounters.SetCountersActivity).FullName, records.Types);
            }
        }

        [Fact]
        public async Task ServiceDate_TheServiceLifeUntilTheNextDateAndTheTechnicianAreWritten_TheHomeScreenShowsTheNextDate()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<Data.ServiceDate.ServiceDateActivity>();
                Assert.Equal(ServiceDateActivityState.ReadyState, activity.State);

                // The date is set 180 days ahead of today.
                activity.NextServiceDate = DateTime.Today.AddDays(180);
                await activity.Finish();

                Assert.Equal(ExecutorResult.ValueStored, activity.Result);
                // The service life is written as a number of days, 180 for a date 180 days ahead.
                Assert.Equal(180, program.Instrument.Properties["Service.ServiceLife"].ValueInt32);
                // The contact is the display name of the signed-in user, which TestCore provides.
                Assert.Equal(program.Core.Session.User.DisplayName, program.Instrument.Properties["Service.Contact"].ValueString);
                // The instrument counts the service life from today: back on the home screen, the next service is the date chosen.
                Assert.True(SpinWait.SpinUntil(() => program.Executor.CurrentActivity is HomeActivity.HomeActivity home && home.IsUpdated
                                                     && home.NextServiceDate.Date == DateTime.Today.AddDays(180), 10000));
            }
        }

        [Theory]
        [InlineData("EVA V3", ExecutorResult.Success, LoadModelTypeErrorDetails.None)]
        [InlineData("EVA C1", ExecutorResult.Error, LoadModelTypeErrorDetails.DeviceDoesNotMatchDsmEntry)]
        public async Task LoadModelType_OnlyTheModelOfTheDsmRecordIsLoadedToTheInstrument(string instrumentType, ExecutorResult expected, LoadModelTypeErrorDetails error)
        {
            using (var program = new Program())
            {
                // Seeded before connecting so the instrument reports this model type when the
                // activity starts.
                program.Instrument.Properties[ProtobufInstrument.Aquarius.ModelTypeProperty] = new Evteto.MProperty { ValueString = instrumentType };
                await program.ConnectAsync();
                var activity = await program.StartAsync<Data.ModelType.LoadModelTypeActivity>();
                if (expected == ExecutorResult.Success)
                {
                    // For the matching model the property is cleared before Execute, so the value
                    // checked afterwards is the one the activity wrote, not the seed.
                    program.Instrument.Properties[ProtobufInstrument.Aquarius.ModelTypeProperty] = new Evteto.MProperty { ValueString = "" };
                    // Execute is not awaited, so the test polls for Finished for up to ten
                    // seconds.
                    activity.Execute();
                    Assert.True(SpinWait.SpinUntil(() => activity.State == ModifyDataState.Finished, 10000), activity.State.ToString());
                    Assert.Equal(Program.Model, program.Instrument.Properties[ProtobufInstrument.Aquarius.ModelTypeProperty].ValueString);
                }

                // In the mismatching case nothing is executed, so the result and error details
                // must already report the mismatch once the activity has started.
                Assert.Equal((expected, error), (activity.Result, activity.ErrorDetails));
            }
        }

        [Fact]
        public async Task LoadModelType_TheScreenTellsThatTheInstrumentDoesNotMatchItsDsmRecord()
        {
            using (var program = new Program())
            {
                program.Instrument.Properties[ProtobufInstrument.Aquarius.ModelTypeProperty] = new Evteto.MProperty { ValueString = "EVA C1" };
                await program.ConnectAsync();
                // MakeScreens is called before the activity starts, and the map it returns is then
                // looked up by the activity to get its view model.
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<Data.ModelType.LoadModelTypeActivity>();

                var screen = (Data.ModelType.LoadModelTypeActivityViewModel)screens[activity];
                Assert.Equal(Properties.AquariusText.DeviceDoesNotMatchDsmEntry, screen.Instruction.Text);
            }
        }

        [Fact]
        public async Task SoftwareUpdate_StartsTheChosenPackageOnTheInstrument()
        {
            using (var program = new Program())
            {
                // The package is placed in the import file system before connecting, under the
                // name the activity is given below.
                program.Instrument.Files[Evteto.EFilesystem.KImport]["EVA_2.2.0.pkg"] = new byte[] { 1, 2, 3 };
                await program.ConnectAsync();
                var activity = await program.StartAsync<BaseClasses.Data.SwUpdate.SwUpdateActivity>();

                activity.FileName = "EVA_2.2.0.pkg";
                activity.OpenFile(activity.FileName);
                // After the second Proceed, the test polls the instrument's SoftwareUpdates, which
                // must then hold only this package.
                activity.Proceed();
                activity.Proceed();

                Assert.True(SpinWait.SpinUntil(() => program.Instrument.SoftwareUpdates.Count > 0, 10000));
                Assert.Equal(new[] { "EVA_2.2.0.pkg" }, program.Instrument.SoftwareUpdates);
            }
        }

        [Fact]
        public async Task DataExport_WritesTheSystemOverviewOfTheInstrumentAndItsModulesToAWorkbook()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<Data.MainDevice.DataExport.DataExportActivity>();

                // GetData writes the workbook to ResultFileFullPath, which the test then opens
                // with ExcelPackage.
                await activity.GetData();

                Assert.Equal(Data.MainDevice.DataExport.DataExportActivityState.ReadyToFinish, activity.State);
                using (var workbook = new OfficeOpenXml.ExcelPackage(new System.IO.FileInfo(activity.ResultFileFullPath)))
                {
                    // Takes the text of every cell in the single worksheet; the dDrive and pump
                    // serials must each appear among them.
                    var cells = workbook.Workbook.Worksheets.Single().Cells.Select(cell => cell.Text).ToList();
                    Assert.Contains(Program.DDrive, cells);
                    Assert.Contains(Program.Pump, cells);
                }
            }
        }

        [Fact]
        public async Task MainboardExchange_TheNewBoardGetsTheSerialNumberAndModelOfTheDsmRecord()
        {
            using (var program = new Program())
            {
                // The instrument and paired serials and types are seeded with values other than
                // the fixture's, so the exchange has to write both the serial and the model.
                foreach (var (address, value) in new[] { ("Setup.Device.InstrumentSNR", "0000000000"), ("Service.Paired.InstrumentSNR", "0000000000"), ("Setup.Device.InstrumentType", "EVA---"), ("Service.Paired.InstrumentType", "EVA---") })
                {
                    program.Instrument.Properties[address] = new Evteto.MProperty { ValueString = value };
                }

                await program.ConnectAsync();
                var activity = await program.StartAsync<Data.MainDevice.MainboardExchange.MainboardExchangeActivity>();
                // The activity must be Ready before Execute, with no step taken yet.
                Assert.Equal(ModifyMultipleDataState.Ready, activity.State);
                await activity.Execute();

                Assert.Equal(ModifyMultipleDataState.ReadyToFinish, activity.State);
                // The setup values must now equal the fixture's SerialNumber and Model.
                Assert.Equal(Program.SerialNumber, program.Instrument.Properties["Setup.Device.InstrumentSNR"].ValueString);
                Assert.Equal(Program.Model, program.Instrument.Properties["Setup.Device.InstrumentType"].ValueString);
            }
        }

        [Fact]
        public async Task TerminalExchange_TheNewTerminalIsPairedWithTheInstrumentOfTheDsmRecord()
        {
            using (var program = new Program())
            {
                // Only the paired values are seeded here, because the terminal exchange concerns
                // the pairing.
                program.Instrument.Properties["Service.Paired.InstrumentSNR"] = new Evteto.MProperty { ValueString = "0000000000" };
                program.Instrument.Properties["Service.Paired.InstrumentType"] = new Evteto.MProperty { ValueString = "EVA---" };

                await program.ConnectAsync();
                var activity = await program.StartAsync<Data.Terminal.TerminalExchange.TerminalExchangeActivity>();
                Assert.Equal(ModifyMultipleDataState.Ready, activity.State);
                await activity.Execute();

                Assert.Equal(ModifyMultipleDataState.ReadyToFinish, activity.State);
                Assert.Equal(Program.SerialNumber, program.Instrument.Properties["Service.Paired.InstrumentSNR"].ValueString);
                Assert.Equal(Program.Model, program.Instrument.Properties["Service.Paired.InstrumentType"].ValueString);
                // The exchange must also set FactoryReset to true on the instrument.
                Assert.True(program.Instrument.Properties["FactoryReset"].ValueBoolean);
            }
        }

        private sealed class RecordLog : Calralio.Core.Record.IRecordProcessor
        {
            /// <summary>
            /// Filled in the order records arrive, one entry for each processed record.
            /// </summary>
            public List<string> Types { get; } = new List<string>();

            public Task ProcessAsync(Calralio.Record.Record record, string deviceSerialNumber)
            {
                Types.Add(record.Type);
                // Returns an already completed task, so each record is taken synchronously.
                return Task.FromResult(0);
            }
        }
    }
}
