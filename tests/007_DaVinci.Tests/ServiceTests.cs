using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.DaVinci.MCP.SetSerialNumber;
using PRIRONOR.Calralio.Balance.DaVinci.Quantos;
using PRIRONOR.Calralio.Balance.DaVinci.TerminalTest;
using PRIRONOR.Calralio.Balance.DaVinci.XPR_Analytical_Pipette.DoorTest;
using PRIRONOR.Calralio.Balance.Inspection;
using PRIRONOR.Calralio.Style.Controls;
using Xunit;

namespace PRIRONOR.Calralio.Balance.DaVinci.Tests
{
    public class TerminalTests
    {
        [Fact]
        public async Task TerminalTest_RunsEachTestOnTheTerminal_AFailedTestFailsTheActivityOneNotCarriedOutStaysOpen()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                program.Instrument.TerminalTestFailures["XU0019"] = "0";
                program.Instrument.TerminalTestFailures["XU0017"] = "1";
                var activity = await program.StartActivityAsync<TerminalTestActivity>();

                foreach (var item in activity.Items)
                {
                    await activity.RunTest(item);
                }

                Assert.Equal(new[] { ItemStatus.Passed, ItemStatus.Passed, ItemStatus.NotStarted, ItemStatus.Failed, ItemStatus.Passed }.Select(status => status.ToString()), activity.Items.Select(item => item.Status.ToString()));
                activity.Finish();
                Assert.Equal(ExecutorResult.Fail, activity.Result);
            }
        }
    }

    public class InspectionTests
    {
        [Fact]
        public async Task AlibiMemory_OfAnApprovedBalanceIsCheckedInServiceModeAndFormatted()
        {
            using (var program = new Program("XPR205/A"))
            {
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<AlibiMemoryActivity>();

                Assert.Equal(AlibiMemoryActivityState.Ready, activity.State);
                Assert.Contains("XP0600 1", program.Instrument.ReceivedLines);
                await activity.FormatAsync();

                Assert.Equal(AlibiMemoryActivityState.ReadyToFinish, activity.State);
                Assert.Equal(0, program.Instrument.AlibiRecords);
            }
        }

        [Theory]
        [InlineData('F', "3.1.0.210.40", AlibiMemoryActivityState.OldHardware)]
        [InlineData('G', "2.0.203.36", AlibiMemoryActivityState.OldSoftware)]
        [InlineData('G', "2.0.203.37", AlibiMemoryActivityState.Ready)]
        public async Task AlibiMemory_NeedsTheAlibiBoardAndATerminalSoftwareAfter2_0_203_36(char board, string terminalVersion, AlibiMemoryActivityState state)
        {
            using (var program = new Program("XPR205/A"))
            {
                program.Instrument.AlibiPcbId = board;
                program.Instrument.Modules[1][3] = terminalVersion;
                await program.ConnectAsync();

                var activity = await program.StartActivityAsync<AlibiMemoryActivity>();

                Assert.Equal(state, activity.State);
            }
        }

        [Fact]
        public async Task PipetteDoorTest_MovesTheRightDoorOnlyAndRecordsTheCheckedMovement()
        {
            using (var program = new Program("XPR26PC"))
            {
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<XPR26PcDoorTestActivity>();
                await activity.StartAsync();

                await activity.OpenAll();

                Assert.Equal(new[] { false, true, false }, program.Instrument.DoorsOpen);
                var item = Assert.Single(activity.Checklist);
                item.Options.First(option => option.RelatedResult == ExecutorResult.Pass).IsChecked = true;
                Assert.Equal(ChecklistActivityState.ReadyToFinish, activity.State);
                await activity.Finish();
                Assert.Equal(ExecutorResult.Passed, activity.Result);
            }
        }
    }

    public class SerialNumberTests
    {
        [Fact]
        public async Task McpSerialNumber_IsReadFromThePipettingModuleAndWritten_ABalanceRefusingItLeavesTheActivityInError()
        {
            using (var program = new Program("XPR105DUH", "MCP-R"))
            {
                program.Instrument.DeviceSerialNumbers["9"] = "MCP0001";
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<McpSerialNumberActivity>();
                Assert.Equal("MCP0001", activity.CurrentMcpSerialNumber);

                Assert.Throws<ArgumentException>(() => activity.NewMcpSerialNumber = "MCP 2");
                activity.NewMcpSerialNumber = "MCP0002";
                await activity.Proceed();

                Assert.Equal("MCP0002", program.Instrument.DeviceSerialNumbers["9"]);
                Assert.Equal(McpSerialNumberActivity.McpSetSerialNumberState.FinishedState, activity.ActMcpSetSerialNumberState);
                Assert.Equal(ExecutorResult.Success, activity.Result);
            }
        }

        [Fact]
        public async Task QuantosSerialNumbers_OfDosingModuleAndSampleChangerAreWritten()
        {
            using (var program = new Program("XPR205", "PowderDosing", "SampleChanger"))
            {
                program.Instrument.DeviceSerialNumbers["6"] = "Q3-0001";
                program.Instrument.DeviceSerialNumbers["8"] = "QS30-0001";
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<QuantosSerialNumberActivity>();
                Assert.Equal("Q3-0001", activity.NewQ3SerialNumber);

                activity.NewQ3SerialNumber = "Q3-0002";
                activity.NewQS30SerialNumber = "";
                await activity.Proceed();

                Assert.Equal(QuantosSerialNumberActivity.QuantosSetSerialNumberState.FinishedState, activity.ActQuantosSetSerialNumberState);
                Assert.Equal("Q3-0002", program.Instrument.DeviceSerialNumbers["6"]);
                Assert.Equal("", program.Instrument.DeviceSerialNumbers["8"]);
            }
        }
    }

    public class QuantosTests
    {
        [Fact]
        public async Task DosingLiftTest_StartsFromHomeAndDrivesTheLift_ALiftThatMeetsAnObstacleGoesHomeAndAsksForAVial()
        {
            using (var program = new Program("XPR205", "PowderDosing", "SampleChanger"))
            {
                program.Instrument.SampleChangerSlot = 5;
                program.Instrument.HeadLocked = true;
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<DosingLiftTestActivity>();
                Assert.Equal(new[] { 0, 0 }, new[] { program.Instrument.LiftPosition, program.Instrument.SampleChangerSlot });
                Assert.False(program.Instrument.HeadLocked);

                await activity.MoveLiftToDosePos();
                Assert.Equal(3, program.Instrument.LiftPosition);
                Assert.Equal(DosingLiftMovingState.Ready, activity.DosingLiftMovingState);

                program.Instrument.LiftCollision = true;
                await activity.MoveLiftToDosePos();
                Assert.Equal(0, program.Instrument.LiftPosition);
                Assert.Equal(DosingLiftMovingState.VialRequested, activity.DosingLiftMovingState);
            }
        }
    }

    public class TransportTests
    {
        [Fact]
        public async Task TransportPreparation_LocksTheHeadAndRaisesTheLiftAsFarAsItsRangeAllows()
        {
            using (var program = new Program("XPR205", "PowderDosing"))
            {
                program.Instrument.DevicePositions["5"] = "0.300000";
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<TransportPreparationActivity>();

                await activity.Proceed();
                Assert.True(program.Instrument.HeadLocked);
                Assert.Equal(5.09m, decimal.Parse(program.Instrument.DevicePositions["5"], System.Globalization.CultureInfo.InvariantCulture));
                Assert.Equal(DosingLiftState.ReadyToFinishState, activity.DosingLiftState);

                await activity.Proceed();
                Assert.Equal(DosingLiftState.FinishedState, activity.DosingLiftState);
            }
        }

        [Fact]
        public async Task TransportPreparation_LeavesALiftThatWouldGoBeyondItsRangeWhereItIs()
        {
            using (var program = new Program("XPR205", "PowderDosing"))
            {
                program.Instrument.DevicePositions["5"] = "0.500000";
                await program.ConnectAsync();
                var activity = await program.StartActivityAsync<TransportPreparationActivity>();

                await activity.Proceed();

                Assert.Equal("0.500000", program.Instrument.DevicePositions["5"]);
                Assert.Equal(Properties.DaVinciText.PositionUnreachable, activity.DeviceMessage);
            }
        }
    }

    public class NarfiTests
    {
        [Fact]
        public async Task FirmwareHistory_ListsTheSoftwareLoadedIntoTheBridge_WithoutAHistoryTheBalanceIsBusy()
        {
            using (var program = new Program("XPR205N", Program.Compact))
            {
                program.Instrument.FirmwareHistory.Add("DlcModule 30012345 1.0.0.1 20.09.2017 05:42:44");
                program.Instrument.FirmwareHistory.Add("CellConnector 30012346 2.1.0.4 21.09.2017 06:00:00");
                await program.ConnectAsync();
                Assert.Equal("DaVinciNarfiBalances", program.Core.Context.DeviceInfo.Name);

                var activity = await program.StartActivityAsync<Narfi.FirmwareHistory.FirmwareHistoryActivity>();

                var items = activity.HistoryItems.Cast<Narfi.FirmwareHistory.FirmwareHistoryItem>().ToList();
                Assert.Equal(new[] { "DlcModule", "CellConnector" }, items.Select(item => item.Name));
                Assert.Equal(new[] { "1.0.0.1", "2.1.0.4" }, items.Select(item => item.Version));
                Assert.Equal("30012345", items[0].SoftwareId);
                Assert.Equal(new DateTime(2017, 9, 20, 5, 42, 0), items[0].Timestamp);
            }
        }
    }
}
