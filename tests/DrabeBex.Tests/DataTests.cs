/*
 * Each test class drives one data-writing activity end to end. A fresh Program is connected, the
 * activity is started from its menu item, its inputs are set, and the outcome is read back through
 * the connection's instrument library (program.JalraRio) or the instrument's stored values. Where
 * a test needs particular sensors, counters or option boards, it stores them with Instrument.Store
 * before ConnectAsync, so they are in place when the instrument is first read. Disposing the
 * Program closes the connection and deletes its temporary folders, so no state carries over
 * between tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using jalraRio;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.DeviceTypeRackType;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.FirmwareUpdate;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.ResetPxStatistics;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.ServiceDate;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.SetSerialNumber;
using Xunit;
using ModifyDataState = PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.ModifyData.ModifyDataState;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Tests
{
    public class SerialNumberTests
    {
        [Fact]
        public async Task SerialNumber_IsWrittenToTheInstrument()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<SerialNumberActivity>();

                // Ten letters and digits, so it passes the setter's check. Execute writes it, and
                // getSerialNumber reads it back through the instrument library rather than from
                // the activity.
                activity.SerialNumber = "B400000001";
                await activity.Execute();

                Assert.Equal(ModifyDataState.Finished, activity.State);
                Assert.Equal("B400000001", program.JalraRio.getSerialNumber());
            }
        }

        [Fact]
        public async Task SerialNumber_NotTenLettersOrDigits_IsRefused()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<SerialNumberActivity>();

                // The setter refuses by throwing. Five characters fail on length, and ten
                // characters with a '#' fail on content.
                Assert.Throws<ArgumentException>(() => activity.SerialNumber = "B4000");
                Assert.Throws<ArgumentException>(() => activity.SerialNumber = "B40000000#");
                // Neither refused value reaches the instrument, which still reports the serial
                // number Program stored before connecting.
                Assert.Equal(Program.SerialNumber, program.JalraRio.getSerialNumber());
            }
        }
    }

    public class ServiceDateTests
    {
        [Fact]
        public async Task ServiceDate_WritesTheNextDateAndTodayAsTheLastOne()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<ServiceDateActivity>();

                activity.NextServiceDate = new DateTime(2031, 5, 30);
                // For this activity, Finish commits the date rather than Execute. The test never
                // sets the last service date; it is expected to be today.
                await activity.Finish();

                // The library returns dates as zero-padded day.month.year text, so the expected
                // last date is formatted the same way.
                Assert.Equal("30.05.2031", program.JalraRio.getNextServiceDate());
                Assert.Equal(DateTime.Today.ToString("dd.MM.yyyy"), program.JalraRio.getLastServiceDate());
            }
        }
    }

    public class DeviceTypeRackTypeTests
    {
        /// <summary>
        /// Without a KF or PX function board the instrument is a GT: both GT types are offered, the Pro (detected
        /// from its arm) is chosen, with the racks that fit it; writing the pair types the instrument, which is
        /// then reconnected.
        /// </summary>
        [Fact]
        public async Task GtInstrument_IsTypedWithTheChosenTypeAndRack()
        {
            using (var program = new Program())
            {
                // The arm of tower A is in place (its home and tower sensors answer).
                program.Instrument.Store("SensorValueTest", new uint[] { 29 }, 1);
                program.Instrument.Store("SensorValueTest", new uint[] { 34 }, 1);
                // Every value that the type detection reads is stored before connecting.
                program.Instrument.Store("RackPresent", new uint[0], 1);
                await program.ConnectAsync();
                var activity = await program.StartAsync<DeviceTypeRackTypeActivity>();

                // Both GT types are listed with the Pro first. The Pro is preselected, which the
                // summary ties to the arm found through the sensors above.
                Assert.Equal(new[] { EModernTimes_DeviceType.GT_Pro, EModernTimes_DeviceType.GT_Max }, activity.DeviceTypes.ToArray());
                Assert.Equal(EModernTimes_DeviceType.GT_Pro, activity.SelectedDeviceType);
                Assert.Contains(EModernTimes_RackType.TWIST_Hood_V3, activity.RackTypes);
                activity.SelectedRackType = EModernTimes_RackType.TWIST_Hood_V3;
                // Execute writes the selected type and rack. The last assertion shows that the
                // core is Connected again after the reconnect that follows the write.
                await activity.Execute();

                Assert.Equal(ModifyDataState.Finished, activity.State);
                Assert.Equal(EModernTimes_DeviceType.GT_Pro, program.JalraRio.getInstrumentInfo().deviceType);
                Assert.Equal(EModernTimes_RackType.TWIST_Hood_V3, program.JalraRio.getRackType());
                Assert.Equal(CoreState.Connected, program.Core.CoreState);
            }
        }
    }

    public class ResetPxStatisticsTests
    {
        /// <summary>
        /// The lift row shows the instrument's lift cycles; resetting the selected row clears the
        /// lift counter on the instrument and finishes as done.
        /// </summary>
        [Fact]
        public async Task ResetStatistics_ClearsTheSelectedCounter()
        {
            using (var program = new Program())
            {
                // Tower A is in place (its two presence sensors answer).
                program.Instrument.Store("SensorValueTest", new uint[] { 30 }, 1);
                program.Instrument.Store("SensorValueTest", new uint[] { 35 }, 1);
                // Two more sensor values are set to 42. The tower A row shows 42 cycles, and the
                // value under 373 is the one expected to read 0 after the reset.
                program.Instrument.Store("SensorValueTest", new uint[] { 260 }, 42);
                program.Instrument.Store("SensorValueTest", new uint[] { 373 }, 42);
                await program.ConnectAsync();
                var activity = await program.StartAsync<ResetPxStatisticsActivity>();

                var lift = activity.PxDeviceStatistics.Single(row => row.DeviceId == EDrabeBexErrorSource.eDrabeBexErrorSource_TowerA);
                Assert.Equal("42", lift.OperatingCycles);
                // Only rows marked Clear are reset. ResetStatisticAsync sends the reset, then
                // Proceed ends in ResetDoneState with the result Done.
                lift.Clear = true;
                await activity.ResetStatisticAsync();
                await activity.Proceed();

                Assert.Equal(new uint[] { 0 }, program.Instrument.Read("SensorValueTest", 373));
                Assert.Equal(ResetPxStatisticsState.ResetDoneState, activity.ActResetPxStatisticsState);
                Assert.Equal(ExecutorResult.Done, activity.Result);
            }
        }
    }

    public class FirmwareUpdateTests
    {
        /// <summary>
        /// On a PX (its function board in the options) the packages from 2.6 on are offered: 2.10 is newer than 2.6,
        /// while 2.5 is too old.
        /// </summary>
        [Fact]
        public async Task PxInstrument_OffersTwoDigitMinorVersionsFromTwoPointSixOn()
        {
            using (var program = new Program())
            {
                // The Options value carries 0x80 first and zeros after it; the KF tests store 0x20
                // in the same place.
                program.Instrument.Store("Options", new uint[0], 0x80, 0, 0, 0, 0, 0, 0, 0);
                await program.ConnectAsync();
                // ArchiveDirectory is private and static, so it is read by reflection to put the
                // package files where the activity looks for them. CreateDirectory does nothing if
                // the folder already exists.
                var archive = (string)typeof(FirmwareUpdateActivity).GetField("ArchiveDirectory", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Directory.CreateDirectory(archive);
                foreach (string version in new[] { "2.5.0", "2.10.0" })
                {
                    // Only the version in the file name differs and the files are empty, so
                    // listing a package needs only its name.
                    File.WriteAllText(Path.Combine(archive, "DrabeBex_DrabeBexSupportFirmware_iOS_" + version + "_LAB_Adapter_LAB_AnaChem.bin"), string.Empty);
                }

                // The activity is started after the files exist, so its list already includes
                // them.
                var activity = await program.StartAsync<FirmwareUpdateActivity>();

                // The listed version drops the third component: 2.10.0 appears as 2.10. Keeping
                // 2.10 while dropping 2.5 shows that minor versions compare as numbers, since as
                // text "2.10" sorts below "2.6".
                Assert.Equal(new[] { "2.10" }, activity.Firmwares.Select(firmware => firmware.Version).ToArray());
            }
        }
    }
}
