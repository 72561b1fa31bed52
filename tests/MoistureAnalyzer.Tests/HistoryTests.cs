/*
 * Checks how the history activities parse the data the instrument returns. Rows added to the
 * instrument's histories, which are keyed by command, and firmware history lines are set up before
 * connecting. The activity's HistoryItems are then read. Most tests add one well-formed entry and
 * one malformed entry, and only the well-formed one becomes an item. A bad date, an unknown method
 * or missing fields therefore drop that entry without failing the others. A program built with
 * HE60 and no firmware lines yields an empty bridge history.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.AdjustmentHistory.ServiceAdjustmentHistory;
using FirmwareHistoryItem = PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.FirmwareHistory.FirmwareHistoryItem;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.FirmwareHistory.BridgeFirmwareHistory;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.FirmwareHistory.TerminalFirmwareHistory;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory.ServiceTemperatureAdjustmentHistory;
using PRIRONOR.Calralio.Sics.Balance;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Tests
{
    public class HistoryTests
    {
        [Fact]
        public async Task TemperatureAdjustmentHistory_ReadsBothTestPointsOfEachRecord_DropsARecordWithAnInvalidDate()
        {
            using (var program = new Program())
            {
                // Rows are added to the XM0031 history before ConnectAsync, so the activity reads
                // them once it is activated.
                var history = program.Instrument.Histories["XM0031"];
                // The second to seventh fields give year, month, day, hour, minute and second;
                // after them come target 1, heating time 1, target 2, heating time 2, two zeros,
                // then sensor 1, kit 1, sensor 2 and kit 2, with the technician name last.
                history.Add(new[] { "1", "2024", "3", "5", "10", "20", "30", "60.0", "120", "230.0", "300", "0", "0", "59.5", "60.2", "229.1", "230.4", "0", "0", "0", "Ada Tech" });
                // This row is identical except that its month is 13, which gives no valid date, so
                // the row is dropped.
                history.Add(new[] { "1", "2024", "13", "5", "10", "20", "30", "60.0", "120", "230.0", "300", "0", "0", "59.5", "60.2", "229.1", "230.4", "0", "0", "0", "Ada Tech" });
                await program.ConnectAsync();

                var activity = await program.ActivateAsync<ServiceTemperatureAdjustmentHistoryActivity>();

                // Single also proves that the second row was dropped.
                var item = (ITemperatureHistoryItem)activity.HistoryItems.Single();
                Assert.Equal(new DateTime(2024, 3, 5, 10, 20, 30), item.Timestamp);
                // Each test point's target, heating time, sensor and kit values are grouped
                // together here, although the row stores both targets and heating times first.
                Assert.Equal(new[] { 60.0, 120, 59.5, 60.2, 230.0, 300, 229.1, 230.4 },
                    new[] { item.Target1, item.HeatingTime1, item.Sensor1, item.KitTemp1, item.Target2, item.HeatingTime2, item.Sensor2, item.KitTemp2 });
                Assert.Equal("Ada Tech", item.Name);
            }
        }

        [Fact]
        public async Task ServiceAdjustmentHistory_ReadsTheAnalyzersMethodTriggerAndInclination_DropsAnUnknownMethod()
        {
            using (var program = new Program())
            {
                var history = program.Instrument.Histories["XM0029"];
                history.Add(new[] { "5", "1", "0", "2024", "3", "5", "10", "20", "30", "25.9", "26.1", "0.1", "+0.0033", "0", "2", "1", "0", "0", "0", "Ada Tech", "1" });
                // This row is identical except for the first field, 99, which is no known
                // adjustment method, so the row is dropped; that first field therefore selects the
                // method.
                history.Add(new[] { "99", "1", "0", "2024", "3", "5", "10", "20", "30", "25.9", "26.1", "0.1", "+0.0033", "0", "2", "1", "0", "0", "0", "Ada Tech", "1" });
                await program.ConnectAsync();

                var activity = await program.ActivateAsync<ServiceAdjustmentHistoryActivity>();

                var item = (AdjustmentHistoryItem)activity.HistoryItems.Single();
                Assert.Equal(AdjustmentType.TemperatureAdjustment, item.Type);
                Assert.Equal(AdjustmentTrigger.Timer, item.Trigger);
                Assert.Equal(InclinationState.InclinationEnabled, item.InclinationState);
                Assert.Equal(100m, item.ReferenceWeight.Gram);
                // The signed text +0.0033 is parsed to 0.0033.
                Assert.Equal(0.0033m, item.Deviation);
                Assert.Equal("Ada Tech", item.ServiceTechnicianName);
            }
        }

        [Fact]
        public async Task BridgeFirmwareHistory_ReadsNameIdVersionTimeAndTheJoinedUser_DropsAnEntryWithAnInvalidDate()
        {
            using (var program = new Program())
            {
                // Firmware lines are space-separated: name, software id, version, date as
                // day.month.year, time, and then the user, whose remaining parts are joined
                // without the space.
                program.Instrument.FirmwareHistory.Add("Bridge 30012345 1.20 20.09.2017 05:42 J D");
                // Month 13 makes this date invalid, so the entry is dropped.
                program.Instrument.FirmwareHistory.Add("Bridge 30012345 1.10 31.13.2016 05:42 J D");
                await program.ConnectAsync();

                var activity = await program.ActivateAsync<BridgeFirmwareHistoryActivity>();

                var item = (FirmwareHistoryItem)activity.HistoryItems.Single();
                Assert.Equal(new[] { "Bridge", "30012345", "1.20", "JD" }, new[] { item.Name, item.SoftwareId, item.Version, item.User });
                // The date 20.09.2017 05:42 is read day first, giving 20 September 2017 at 05:42.
                Assert.Equal(new DateTime(2017, 9, 20, 5, 42, 0), item.Timestamp);
            }
        }

        [Fact]
        public async Task BridgeFirmwareHistory_AnEntryWithoutItsDateAndTime_IsDroppedAndTheOthersAreRead()
        {
            using (var program = new Program())
            {
                // A line with only name, id and version lacks a date and time and is dropped,
                // while the well-formed line after it is still read.
                program.Instrument.FirmwareHistory.Add("Bridge 30012345 1.00");
                program.Instrument.FirmwareHistory.Add("Bridge 30012345 1.20 20.09.2017 05:42 J D");
                await program.ConnectAsync();

                var activity = await program.ActivateAsync<BridgeFirmwareHistoryActivity>();

                Assert.Equal("1.20", ((FirmwareHistoryItem)activity.HistoryItems.Single()).Version);
            }
        }

        [Fact]
        public async Task BridgeFirmwareHistory_OfAnHeAnalyzerWithoutLoadedSoftware_IsEmpty()
        {
            // A program built with HE60 and no firmware lines added gives an empty bridge history.
            using (var program = new Program("HE60"))
            {
                await program.ConnectAsync();

                var activity = await program.ActivateAsync<BridgeFirmwareHistoryActivity>();

                Assert.Empty(activity.HistoryItems);
            }
        }

        [Fact]
        public async Task TerminalFirmwareHistory_ReadsTheSoftwareLoadedIntoTheTerminal()
        {
            using (var program = new Program())
            {
                // Terminal lines use the same format as bridge lines but go into the instrument's
                // separate terminal history.
                program.Instrument.TerminalFirmwareHistory.Add("Terminal 30012399 2.40 21.09.2017 06:10 J D");
                await program.ConnectAsync();

                var activity = await program.ActivateAsync<TerminalFirmwareHistoryActivity>();

                var item = (FirmwareHistoryItem)activity.HistoryItems.Single();
                Assert.Equal(new[] { "Terminal", "30012399", "2.40", "JD" }, new[] { item.Name, item.SoftwareId, item.Version, item.User });
                Assert.Equal(new DateTime(2017, 9, 21, 6, 10, 0), item.Timestamp);
            }
        }
    }
}
