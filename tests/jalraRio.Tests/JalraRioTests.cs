/*
 * Checks the CRC-16 helper and CJalraRio's behaviour against a simulated instrument reached over a
 * local port. Each InstrumentTests case gets a fresh instrument and a freshly connected CJalraRio
 * from the constructor, and xUnit's Dispose disconnects both afterwards. A test first shapes the
 * instrument's replies with Store or Reject, or pushes traffic with Send and Disconnect. It then
 * calls one CJalraRio method and asserts on the returned value, the DrabeBexError it produces, or
 * the error event it raises.
 */
using System;
using System.Text;
using System.Threading;
using jalraRio;
using SampleChanger;
using Xunit;

namespace jalraRio.Tests
{
    public class CrcTests
    {
        [Fact]
        public void Crc16OfTheCheckStringIsTheCcittValue()
        {
            Assert.Equal(0x29B1, Checksum.Crc16.Compute_CRC16_CCITT_RB(Encoding.ASCII.GetBytes("123456789"), 9));
        }
    }

    /// <summary>
    /// CJalraRio connected through its simulation link to the instrument stand-in. The
    /// connection state is process-wide, so these tests share one class and run one at a time.
    /// </summary>
    public class InstrumentTests : IDisposable
    {
        private readonly SampleChangerInstrument instrument = new SampleChangerInstrument();
        private readonly CJalraRio jalraRio;

        public InstrumentTests()
        {
            // The port is published before connectSim runs, so the simulation link targets this
            // test's own instrument rather than another one.
            Environment.SetEnvironmentVariable("DEVICEADAPTER_SIMULATION_PORT", instrument.Port.ToString());
            jalraRio = new CJalraRio();
            Assert.True(jalraRio.connectSim());
        }

        /// <summary>
        /// xUnit calls this after every test; the client disconnects before the instrument is
        /// disposed, so its link closes first.
        /// </summary>
        public void Dispose()
        {
            jalraRio.disconnect();
            instrument.Dispose();
        }

        [Fact]
        public void SoftwareVersionIsReadFromTheInstrument()
        {
            // Store takes a key, an index array (empty here) and the values to return; the test
            // expects the first two values, 2 and 5, to come back formatted as "2.05".
            instrument.Store("SoftwareVersion", new uint[0], 2, 5, 0, 5600);

            Assert.Equal("2.05", jalraRio.getSoftwareVersion());
        }

        [Fact]
        public void RejectedResetIsReportedAsCommandRejection()
        {
            // The instrument answers the InitDevice message with this rejection result, so
            // resetMechanics must turn that reply into a DrabeBexError.
            instrument.Reject((uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdInitDevice, EModernTimes_CmdResult.eModernTimes_CmdRejectionParameterRange);

            DrabeBexError error = jalraRio.resetMechanics();

            Assert.Equal((uint)EModernTimes_CmdResult.eModernTimes_CmdRejectionParameterRange, error.errorCode);
            Assert.Equal("Command rejected by DrabeBex instrument.", error.errorMessage);
            // The expected source is the message id's enum name with its "eModernTimes_" prefix
            // removed.
            Assert.Equal("MsgIdInitDevice", error.errorSource);
            Assert.Equal("Parameter values outside range.", error.errorDetail);
        }

        [Fact]
        public void RackTurnsByHandWhileTheLiftIsAtHome()
        {
            instrument.Store("LiftPosition", new uint[] { 0 }, (uint)EModernTimes_LiftPositionId.eModernTimes_LiftPositionHome, 0);

            // isSet() returning false means no error was reported.
            Assert.False(jalraRio.manOpRack(false).isSet());
        }

        [Fact]
        public void GasFlowAdjustmentResetSavesZeroSteps()
        {
            instrument.Store("MotorAdjustment", new uint[] { (uint)EModernTimes_MotorAdjustmentSaveId.eModernTimes_MotorAdjustmentSaveIdZeroSteps }, 55);

            Assert.False(jalraRio.startGasFlowAdjustment(0).isSet());
            // Read returns what the instrument now holds under this key and index, proving that
            // value 55 was overwritten with 0.
            Assert.Equal(new uint[] { 0 }, instrument.Read("MotorAdjustment", (uint)EModernTimes_MotorAdjustmentSaveId.eModernTimes_MotorAdjustmentSaveIdZeroSteps));
        }

        [Fact]
        public void DummyTowerTestFailsOnAWrongRotationPositionSensor()
        {
            // Tower B is selected and two channels are given sensor values, so that the test
            // method reports a sensor-value error code.
            instrument.Store("TowerType", new uint[] { (uint)EDrabeBexTower.eDrabeBexTower_TowerB }, 1, 0, 0);
            instrument.Store("SensorValueTest", new uint[] { (uint)EModernTimes_Channel.eModernTimes_ChannelRotationPosSensor }, 1);
            instrument.Store("SensorValueTest", new uint[] { (uint)EModernTimes_Channel.eModernTimes_ChannelLK2 }, 1);

            Assert.Equal((uint)EDrabeBexErrorCode.eDrabeBexErrorCode_SensorValue, jalraRio.finalInspectionDummyTowerTest().errorCode);
        }

        [Fact]
        public void TowerMovedUpReportsSuccess()
        {
            Assert.True(jalraRio.moveTowerUp(EDrabeBexTower.eDrabeBexTower_TowerA));
        }

        [Fact]
        public void FatalErrorFromTheInstrumentRaisesTheErrorEvent()
        {
            DrabeBexError reported = null;
            var raised = new ManualResetEventSlim();
            // The handler may run on another thread, so the reset event signals the test thread
            // once an error has been captured.
            jalraRio.evtDrabeBexErrorNotifReceived += (sender, error) => { reported = error; raised.Set(); };

            instrument.Send(EModernTimes_MsgIdCode.eModernTimes_MsgIdFatalError,
                (uint)EModernTimes_ErrorSource.eModernTimes_ErrorSourceTowerA,
                (uint)EModernTimes_ErrorReason.eModernTimes_ErrorHomingFailed,
                (uint)EModernTimes_ErrorDetail.eModernTimes_ErrorDetailNone);

            Assert.True(raised.Wait(5000));
            // Fatal error codes are expected as 400 plus the error reason.
            Assert.Equal(400 + (uint)EModernTimes_ErrorReason.eModernTimes_ErrorHomingFailed, reported.errorCode);
            Assert.Equal("TowerA", reported.errorSource);
        }

        [Fact]
        public void LostLinkIsReportedOnceAsFatalError()
        {
            int reports = 0;
            DrabeBexError reported = null;
            var raised = new ManualResetEventSlim();
            jalraRio.evtDrabeBexErrorNotifReceived += (sender, error) => { reported = error; Interlocked.Increment(ref reports); raised.Set(); };

            instrument.Disconnect();

            Assert.True(raised.Wait(5000));
            // The extra wait gives any duplicate notification time to arrive before the count is
            // checked, so exactly one report must have been raised.
            Thread.Sleep(500);
            Assert.Equal(1, reports);
            Assert.Equal(400 + (uint)EModernTimes_ErrorReason.eModernTimes_ErrorLostConnection, reported.errorCode);
            // After the lost link is reported, the client must no longer count itself as
            // connected.
            Assert.False(jalraRio.isConnected());
        }
    }
}
