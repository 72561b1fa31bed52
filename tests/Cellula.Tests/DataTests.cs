/*
 * Drives three of the Cellula's data activities against program.Instrument. The tests seed the
 * instrument's property and file tables beforehand and read them afterwards to see what each
 * activity wrote. Each test builds its own Program, connects, starts one activity through
 * StartAsync, sets the activity's inputs and ends it. The using block disposes the Program, so no
 * test shares state with another. Waits on work that finishes in the background use
 * SpinWait.SpinUntil with a timeout, so a hang fails an assertion instead of blocking the run.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.SerialNumber;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.ServiceDate;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.StartG5SwUpdate;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Tests
{
    public class DataTests
    {
        [Fact]
        public async Task SerialNumber_ElevenCharactersAreWrittenToTheInstrument_TenAreRejected()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<SerialNumberActivity>();
                Assert.Equal(ModifyDataState.Editing, activity.State);

                // Ten characters set HasErrors and eleven clear it, so Execute is only called once
                // the value has passed validation.
                activity.SingleStringProperty.NewValue = "CE98765432";
                Assert.True(activity.SingleStringProperty.HasErrors);

                activity.SingleStringProperty.NewValue = "CE987654321";
                Assert.False(activity.SingleStringProperty.HasErrors);
                // Execute returns before the state reaches Finished, so Finished is polled for up
                // to ten seconds. If the poll times out, the failure message carries the last
                // state.
                activity.Execute();

                Assert.True(SpinWait.SpinUntil(() => activity.State == ModifyDataState.Finished, 10000), activity.State.ToString());
                Assert.Equal("CE987654321", program.Instrument.Properties[ProtobufInstrument.Cellula.SerialNumberProperty].ValueString);
            }
        }

        [Fact]
        public async Task ServiceDate_TheNextDateIsWrittenAndTheLastOneSetToToday_ALastDateFarFromTodayIsRejected()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<ServiceDateActivity>();
                Assert.Equal(ServiceDateActivityState.ReadyState, activity.State);

                // A last service date twenty days back is refused with ArgumentException. With no
                // valid last date entered, Finish writes today as the last service date, as the
                // final assertion checks.
                Assert.Throws<ArgumentException>(() => activity.LastServiceDate = DateTime.Today.AddDays(-20));
                // A next date 180 days ahead is accepted and written exactly as set.
                activity.NextServiceDate = DateTime.Today.AddDays(180);
                await activity.Finish();

                Assert.Equal(DateTime.Today.AddDays(180), program.Instrument.Properties[ProtobufInstrument.Cellula.NextServiceDateProperty].ValueDatetime.ToDateTime());
                Assert.Equal(DateTime.Today, program.Instrument.Properties[ProtobufInstrument.Cellula.LastServiceDateProperty].ValueDatetime.ToDateTime());
            }
        }

        [Fact]
        public async Task ServiceDate_AnEnteredLastDateIsWrittenToTheInstrument()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<ServiceDateActivity>();

                // Five days back is accepted where twenty days back was refused in the test above,
                // so the limit on how far back the date may lie falls between the two.
                activity.LastServiceDate = DateTime.Today.AddDays(-5);
                activity.NextServiceDate = DateTime.Today.AddDays(180);
                await activity.Finish();

                Assert.Equal(DateTime.Today.AddDays(-5), program.Instrument.Properties[ProtobufInstrument.Cellula.LastServiceDateProperty].ValueDatetime.ToDateTime());
            }
        }

        [Fact]
        public async Task ServiceDate_UnreadableDatesShowTheErrorAndFinishWritesNothing()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                // Removing the last service date before the activity starts makes its first read
                // fail, so the activity opens in ErrorState.
                program.Instrument.Properties.Remove(ProtobufInstrument.Cellula.LastServiceDateProperty);
                var activity = await program.StartAsync<ServiceDateActivity>();
                Assert.Equal(ServiceDateActivityState.ErrorState, activity.State);

                // Finish in ErrorState must not write to the instrument; the next service date is
                // checked to still hold the value it had before.
                await activity.Finish();

                Assert.Equal(new DateTime(2021, 1, 1), program.Instrument.Properties[ProtobufInstrument.Cellula.NextServiceDateProperty].ValueDatetime.ToDateTime());
            }
        }

        [Fact]
        public async Task SoftwareUpdate_TheChosenPackageIsStartedOnTheInstrument()
        {
            using (var program = new Program())
            {
                const string package = "/home/tech/Downloads/cellula-5.1.mender";
                // The package is put into the import filesystem before connecting, under the exact
                // path later given to the activity. Its three bytes only make it a non-empty file.
                program.Instrument.Files[Evteto.EFilesystem.KImport][package] = new byte[] { 1, 2, 3 };
                await program.ConnectAsync();
                var activity = await program.StartAsync<StartG5SwUpdateActivity>();
                Assert.Equal(LoadSoftwareState.AwaitingFileName, activity.State);

                // FileName is set and the file opened before Proceed. The first Proceed moves the
                // activity to AwaitingLoadFileConfirmation, and the second confirms the load.
                activity.FileName = package;
                activity.OpenFile(package);
                activity.Proceed();
                Assert.Equal(LoadSoftwareState.AwaitingLoadFileConfirmation, activity.State);
                activity.Proceed();

                // The update counts as started once the state reaches AwaitingFinishLoadFile.
                // SoftwareUpdates then holds the one chosen path and nothing else.
                Assert.True(SpinWait.SpinUntil(() => activity.State == LoadSoftwareState.AwaitingFinishLoadFile, 10000));
                Assert.Equal(new[] { package }, program.Instrument.SoftwareUpdates);
                // An empty path is refused with ArgumentException, even after an update has been
                // started.
                Assert.Throws<ArgumentException>(() => activity.OpenFile(""));
            }
        }
    }
}
