/*
 * Connects the partial CJalraRio class to an instrument through CDeviceAdapter, over a serial port
 * or a local simulation link, and offers service operations on that link: cover-up sensor tests,
 * one-wire programming and readout, module information, power-supply checks and starting a
 * long-term simulation. Most public calls first check connectionstate.connected and then talk to
 * device. They catch CDeviceAdapterException, call finalize on it, and report the failure through
 * a DrabeBexError or a default return value. A ReceiverThread created during connect carries
 * device replies, which waitForDeviceMsg and checkReceivedMsg match by id and arguments, and
 * relays notifications to the public events. Asynchronous tests run between prepareAsyncTest and
 * finalizeAsyncTest, which move testState and manage the linked cancellation token that stopTest
 * triggers.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Reflection;
using DeviceAdapter;
using SimpleLogging;

namespace jalraRio
{
	public partial class CJalraRio
	{
		/// <summary>
		/// Raised by onEvtTestStateUpdate whenever updateTestState is called with fireEvent true,
		/// so subscribers see each running, canceled or finished transition of an asynchronous
		/// test.
		/// </summary>
		public event EventHandler<jalraRio.EDrabeBexTestState> evtTestStateUpdate;
		/// <summary>
		/// Receives only the test start, mission plan finished, test warning and test finished
		/// notifications forwarded by evtHandler_notifReceived; fatal errors go to
		/// evtDrabeBexErrorNotifReceived instead.
		/// </summary>
		public event EventHandler<jalraRio.EDrabeBexNotif> evtDrabeBexNotifReceived;
		public event EventHandler<jalraRio.DrabeBexError> evtDrabeBexErrorNotifReceived;
		/// <summary>
		/// Raised for each pressure notification from the receiver thread, before pxPressure and
		/// pxPressureAvrg are updated from the same arguments.
		/// </summary>
		public event EventHandler<DrabeBexPXPressureEventArgs> evtDrabeBexPressureNotifReceived;
		public event EventHandler<jalraRio.EDrabeBexUserInstruction> evtUserInputRequired;

		#region Service Functions

		/// <summary>
		/// Measures the ADC detection voltage of one cover-up channel while its EM and HM enables
		/// are switched in a fixed on/off sequence. Two readings each are averaged for voltageEMon,
		/// voltageHMon and voltageEMoff, and voltageHMoff is read once. Nine one-second pauses make
		/// a full run block the caller for about nine seconds.
		/// </summary>
		public DrabeBexCoverUpResults coverUpOptionTest(EDrabeBexCoverUp cu)
		{
			DrabeBexCoverUpResults result = new DrabeBexCoverUpResults();

			// success and detection start true, and each failure path below clears them.
			result.error = new DrabeBexError();
			result.success = true;
			result.detection = true;

			// Without a connection, every flag, including the four per-voltage success flags, is
			// cleared. This exit returns directly, while the other exits pass the result through
			// checkCoverUpLimits.
			if (!connectionstate.connected)
			{
				result.success = false;
				result.detection = false;
				result.voltageHMon_success = false;
				result.voltageHMoff_success = false;
				result.voltageEMon_success = false;
				result.voltageEMoff_success = false;
				result.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
				return result;
			}

			// The channel and its three sensor-test ids default to cover-up 1. The switch replaces
			// all four together for cover-ups 2 to 4, so the enable pair and the ADC read always
			// belong to the same channel.
			EModernTimes_Channel mtCuCh = EModernTimes_Channel.eModernTimes_ChannelCoverUp1;
			EModernTimes_SensorStateTest mtCuCh_HM = EModernTimes_SensorStateTest.CoverUp_EN_HM1;
			EModernTimes_SensorStateTest mtCuCh_EM = EModernTimes_SensorStateTest.CoverUp_EN_EM1;
			EModernTimes_SensorStateTest mtCuCh_AdcDet = EModernTimes_SensorStateTest.ADCDET_COVERUP_1;

			switch (cu)
			{
			case EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp1:
				break;

			case EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp2:
				mtCuCh = EModernTimes_Channel.eModernTimes_ChannelCoverUp2;
				mtCuCh_HM = EModernTimes_SensorStateTest.CoverUp_EN_HM2;
				mtCuCh_EM = EModernTimes_SensorStateTest.CoverUp_EN_EM2;
				mtCuCh_AdcDet = EModernTimes_SensorStateTest.ADCDET_COVERUP_2;
				break;

			case EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp3:
				mtCuCh = EModernTimes_Channel.eModernTimes_ChannelCoverUp3;
				mtCuCh_HM = EModernTimes_SensorStateTest.CoverUp_EN_HM3;
				mtCuCh_EM = EModernTimes_SensorStateTest.CoverUp_EN_EM3;
				mtCuCh_AdcDet = EModernTimes_SensorStateTest.ADCDET_COVERUP_3;
				break;

			case EDrabeBexCoverUp.eDrabeBexCoverUp_coverUp4:
				mtCuCh = EModernTimes_Channel.eModernTimes_ChannelCoverUp4;
				mtCuCh_HM = EModernTimes_SensorStateTest.CoverUp_EN_HM4;
				mtCuCh_EM = EModernTimes_SensorStateTest.CoverUp_EN_EM4;
				mtCuCh_AdcDet = EModernTimes_SensorStateTest.ADCDET_COVERUP_4;
				break;

			// Any other value, for example an integer cast to EDrabeBexCoverUp outside its four
			// members, is reported as InvalidParam with the value's name.
			default:
				result.success = false;
				result.detection = false;
				result.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "CoverUp",
									  cu.ToString());
				return checkCoverUpLimits(result);
			}
			//---------------------------------------
			try
			{
				// Only a reply of exactly 1 counts as present, and any other value is treated as
				// absent. The public getChannelPresent below accepts any nonzero value instead.
				result.detection = (device.getChannelPresent((uint)mtCuCh) == 1) ? true : false;
				if (!result.detection)
				{
					result.success = false;
					result.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NotPresent, "CoverUp",
										  mtCuCh.ToString());
					return checkCoverUpLimits(result);
				}

				// AIDET_ENABLE is written 0 before the sequence and set back to 1 at the end of
				// the try block. If the device throws partway through, the catch does not restore
				// it or the enables.
				device.setSensorValueTest(
						(uint)EModernTimes_SensorStateTest.AIDET_ENABLE, 0);
				device.setSensorValueTest((uint)mtCuCh_EM, 1);
				// Each one-second pause gives the ADC input time to settle after an enable
				// changes, before it is read.
				Thread.Sleep(1000);
				// This first reading has EM on and HM off. The next reading has both enables on,
				// and the reading after that has EM off and HM on.
				result.voltageEMon =
						device.getSensorValueTest((uint)mtCuCh_AdcDet);
				device.setSensorValueTest((uint)mtCuCh_HM, 1);
				Thread.Sleep(1000);
				result.voltageHMon =
						device.getSensorValueTest((uint)mtCuCh_AdcDet);
				device.setSensorValueTest((uint)mtCuCh_EM, 0);
				Thread.Sleep(1000);
				result.voltageEMoff =
						device.getSensorValueTest((uint)mtCuCh_AdcDet);
				device.setSensorValueTest((uint)mtCuCh_HM, 0);
				Thread.Sleep(1000);
				result.voltageHMoff =
						device.getSensorValueTest((uint)mtCuCh_AdcDet);
				Thread.Sleep(1000);

				// The second pass switches the enables in reverse order. Each averaged pair
				// therefore combines readings taken with the other enable in opposite states:
				// voltageHMon averages (EM on, HM on) with (EM off, HM on).
				device.setSensorValueTest((uint)mtCuCh_HM, 1);
				Thread.Sleep(1000);
				// The stored first reading is averaged with the new one. For example, readings of
				// 1200 and 1210 give 1205.
				result.voltageHMon = (result.voltageHMon +
						device.getSensorValueTest((uint)mtCuCh_AdcDet))
						/ 2;
				device.setSensorValueTest((uint)mtCuCh_EM, 1);
				Thread.Sleep(1000);
				result.voltageEMon = (result.voltageEMon +
						device.getSensorValueTest((uint)mtCuCh_AdcDet))
						/ 2;
				device.setSensorValueTest((uint)mtCuCh_HM, 0);
				Thread.Sleep(1000);
				device.setSensorValueTest((uint)mtCuCh_EM, 0);
				Thread.Sleep(1000);
				result.voltageEMoff =
						(result.voltageEMoff + device
								.getSensorValueTest(
										(uint)mtCuCh_AdcDet))
								/ 2;

				// Re-enabling AIDET_ENABLE is the last device step on the success path.
				device.setSensorValueTest(
						(uint)EModernTimes_SensorStateTest.AIDET_ENABLE, 1);
				//---------------------------------------
			}
			catch (CDeviceAdapterException e)
			{
				// On an adapter failure, the flags are cleared and checkCoverUpLimits runs before
				// handleException records the message. The final return then passes the result
				// through checkCoverUpLimits a second time.
				result.success = false;
				result.detection = false;
				result = checkCoverUpLimits(result);
				result.error.handleException(e.Message);
				e.finalize();
			}

			return checkCoverUpLimits(result);
		}
		/// <summary>
		/// The flag is inverted onto the RACKPOLLING_DISABLE test value: enable true writes 0 and
		/// false writes 1. The call does nothing when disconnected, and adapter exceptions are
		/// swallowed.
		/// </summary>
		public void setRackPolling(bool enable)
		{
			if (!connectionstate.connected)
			{
				return;
			}

			try
			{
				if (enable)
				{
					device.setSensorValueTest((uint)EModernTimes_SensorStateTest.RACKPOLLING_DISABLE, 0);
				}
				else
				{
					device.setSensorValueTest((uint)EModernTimes_SensorStateTest.RACKPOLLING_DISABLE, 1);
				}
			}
			catch (CDeviceAdapterException e)
			{
				e.finalize();
			}

		}

		/// <summary>
		/// empty becomes true only when every byte returned from the rack sensor driver board
		/// EEPROM channel is zero; a single nonzero byte makes it false. An empty returned list
		/// also counts as empty. On an exception, empty keeps the caller's value and the returned
		/// error is set to DataMismatch.
		/// </summary>
		private DrabeBexError checkRackSensorDriverBoardOneWireEmpty(ref bool empty)
		{
			DrabeBexError err = new DrabeBexError();
			try
			{
				List<byte> readData = device.readChannelOneWireData((uint)EModernTimes_Channel.eModernTimes_ChannelRackSensorDriverBoardEeprom, 0, 8);

				foreach (byte val in readData)
				{
					if (val != 0)
					{
						//Have data on the SensorDriverBoard
						empty = false; 
						return err;
					}
				}

				empty = true;
				return err;
			}
			catch (CDeviceAdapterException e)
			{
				err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "One Wire Data failure", e.ToString());
				e.finalize();
			}
			catch (Exception e)
			{
				err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "One Wire Data wrong", e.ToString());
			}

			return err;
		}
		/// <summary>
		/// code is written in blocks of up to 8 bytes, each at its byte offset. For example, 20
		/// bytes are written as 8 bytes at 0, 8 bytes at 8 and 4 bytes at 16. A null array raises
		/// NullReferenceException, which the general catch reports as "One Wire Data wrong".
		/// </summary>
		public DrabeBexError programRackSensorDriverBoardOneWire(byte[] code)
		{
			DrabeBexError err = new DrabeBexError();

			try
			{
				for (int index = 0; index < code.Length; index += 8)
				{
					List<byte> byteForDevice = new List<byte>();

					for (int i = 0; i < 8 && (index + i) < code.Length; ++i)
					{
						//copy 8 bytes to byteForDevice
						byteForDevice.Add(code[index + i]);
					}
					device.writeChannelOneWireData((uint)EModernTimes_Channel.eModernTimes_ChannelRackSensorDriverBoard, (uint)index, byteForDevice);
				}

			}
			catch (CDeviceAdapterException e)
			{
				err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "One Wire Data failure", e.ToString());
				e.finalize();
			}
			catch (Exception e)
			{
				err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "One Wire Data wrong", e.ToString());
			}

			// The two-second pause and resetMechanics run whether or not the writes failed. The
			// error that resetMechanics returns does not reach the caller.
			Thread.Sleep(2000);
			resetMechanics();
			return err;
		}
		/// <summary>
		/// Writes in the same 8-byte block layout as programRackSensorDriverBoardOneWire, but to
		/// any channel. An empty array writes nothing but still pauses two seconds and resets the
		/// mechanics.
		/// </summary>
		public DrabeBexError programOneWire(EModernTimes_Channel channel, byte[] code)
		{
			DrabeBexError err = new DrabeBexError();

			try
			{
				for (int index = 0; index < code.Length; index += 8)
				{
					List<byte> byteForDevice = new List<byte>();

					for (int i = 0; i < 8 && (index + i) < code.Length; ++i)
					{
						byteForDevice.Add(code[index + i]);
					}
					device.writeChannelOneWireData((uint)channel, (uint)index, byteForDevice);
				}
			}
			catch (CDeviceAdapterException e)
			{
				err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "One Wire Data failure", e.ToString());
				e.finalize();
			}
			catch (Exception e)
			{
				err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "One Wire Data wrong", e.ToString());
			}

			Thread.Sleep(2000);
			resetMechanics();
			return err;
		}
		/// <summary>
		/// Returns the adapter's UID string, or "" when the read throws. The local error object is
		/// not returned, so callers can detect failure only from the empty string.
		/// </summary>
		public string getOneWireUid(EModernTimes_Channel channel)
		{
			DrabeBexError err = new DrabeBexError();
			string uid = "";

			try
			{
				uid = device.getChannelOneWireUid((uint)channel);
			}
			catch (CDeviceAdapterException e)
			{
				err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "One Wire UID failure", e.ToString());
				e.finalize();
			}
			catch (Exception e)
			{
				err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "One Wire UID wrong", e.ToString());
			}

			return uid;
		}
		/// <summary>
		/// refreshOneWireData runs first, so the type is read from current one-wire data. The raw
		/// value is cast to the enum without a range check, and eModernTimes_ChannelTypeNone is
		/// returned on any exception.
		/// </summary>
		public EModernTimes_ChannelType getChannelType(EModernTimes_Channel channel)
		{
			DrabeBexError err = new DrabeBexError();
			EModernTimes_ChannelType type = EModernTimes_ChannelType.eModernTimes_ChannelTypeNone;
			try
			{
				refreshOneWireData(channel);

				type = (EModernTimes_ChannelType)device.getChannelOneWireType((uint)channel);
			}
			catch (CDeviceAdapterException e)
			{
				err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "One Wire Type failure", e.ToString());
				e.finalize();
			}
			catch (Exception e)
			{
				err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_DataMismatch, "One Wire Type wrong", e.ToString());
			}

			return type;
		}
		/// <summary>
		/// Any nonzero reply counts as present. There is no connection check, and adapter
		/// exceptions give false.
		/// </summary>
		public bool getChannelPresent(EModernTimes_Channel channel)
		{
			bool flag = false;
			try
			{
				flag = device.getChannelPresent((uint)channel) != 0;
			}
			catch (CDeviceAdapterException e)
			{
				e.finalize();
			}
			return flag;
        }

		/// <summary>
		/// Resets the mechanics and returns early if that reports an error. It then sends the
		/// long-term simulation command and waits up to 1000 ms for its acknowledgement. A
		/// CommandRejected result is replaced by an empty error, so a rejection returns as success,
		/// while a timeout or a fatal device error is returned.
		/// </summary>
		public DrabeBexError startLongtermTest()
		{
			DrabeBexError err = new DrabeBexError();

			try
			{
				err = resetMechanics();
				if (err.isSet())
				{
					return err;
				}


				device.sendSimulateTestCommand(4,
					(uint)EModernTimes_SimulationMode.eModernTimes_SimulationModeLongTerm);

				// A one-element args array holding IGNORE_PARAM means the reply must carry exactly
				// one parameter, whose value is not checked.
				uint[] args = new uint[1];
				args[0] = IGNORE_PARAM;

				waitForDeviceMsg(EModernTimes_MsgIdCode.eModernTimes_MsgIdSimulationTestCommand, 1000, args, ref err);
				if (err.errorCode == (uint)EDrabeBexErrorCode.eDrabeBexErrorCode_CommandRejected)
				{
					err = new DrabeBexError();
				}
			}
			catch (CDeviceAdapterException e)
			{
				err.handleException(e.Message);
				e.finalize();
			}

			return err;
		}

		#endregion

		#region CJalraRio: Privates
		/// <summary>
		/// imCts is cancelled by stopTest. prepareAsyncTest replaces it when it is null or already
		/// cancelled, so a new test does not start out cancelled.
		/// </summary>
		private CancellationTokenSource imCts = new CancellationTokenSource();
		/// <summary>
		/// linkedCts combines the caller's token with imCts for the current test. It is recreated
		/// in prepareAsyncTest and disposed in finalizeAsyncTest.
		/// </summary>
		private CancellationTokenSource linkedCts = new CancellationTokenSource();

		/// <summary>
		/// An AutoResetEvent that starts unsignalled. Each Set releases a single waiter and then
		/// resets by itself.
		/// </summary>
		public AutoResetEvent evtContinueTest = new AutoResetEvent(false);
		/// <summary>
		/// Signalled by evtHandler_pressureNotifReceived after pxPressure and pxPressureAvrg have
		/// been updated, so a waiter wakes with fresh values.
		/// </summary>
		private EventWaitHandle waitHandlePressureNotifReceived =
				new AutoResetEvent(false);
		/// <summary>
		/// Holds INVALID_VALUE_INT until a rotation default position has been stored.
		/// </summary>
		private  int rotationDefaultPositionSteps = INVALID_VALUE_INT;
		/// <summary>
		/// The calibration and absolute-position arrays hold nine entries per tower.
		/// </summary>
		private int[] calValuesTowerA = new int[9];
		private int[] calValuesTowerB = new int[9];
		private int [] absPositionsTowerA = new int[9];
		private int[] absPositionsTowerB = new int[9];
		/// <summary>
		/// One z-adjustment value per beaker, with a done flag at the same index in
		/// zAdjustmentBeakersDone.
		/// </summary>
		private int[] zAdjustmentBeakers = new int[5];
		private bool[] zAdjustmentBeakersDone = new bool[5];

		private DrabeBexRinsingStationAdjRes rsaRes = new DrabeBexRinsingStationAdjRes();
		private DrabeBexPXRotationAdjRes pxRaRes = new DrabeBexPXRotationAdjRes();

		#endregion

		#region CJalraRio: Construction/Destruction

		/// <summary>
		/// Installs an AppDomain-wide assembly resolver, then loads the tolerance, service position
		/// and rack parameter XML. Missing tolerances are recreated with createNewTolerancesFile.
		/// Missing positions or rack parameters throw FileNotFoundException, so no instance is
		/// produced. Each construction adds another resolver handler.
		/// </summary>
		public CJalraRio()
		{

			AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
			{
				// Takes the simple assembly name before the first comma. For example,
				// "DeviceAdapter, Version=..., Culture=neutral" becomes "DeviceAdapter".
				string assName = args.Name.Substring(0, args.Name.IndexOf(','));
				try
				{
					if (assName.StartsWith("DeviceAdapter"))
					{
						string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
						// IntPtr.Size is 8 in a 64-bit process, so the x64 subfolder is chosen;
						// otherwise the x86 one is. This loads the adapter build that matches the
						// process bitness, for example dir\x64\DeviceAdapter.dll.
						if (IntPtr.Size == 8) { dir = Path.Combine(dir, "x64\\"); }
						else { dir = Path.Combine(dir, "x86\\"); }
						return Assembly.LoadFile(dir + assName + ".dll");
					}
				}
				catch (Exception)
				{
					// DeviceAdapter.dll was not found by the system or was not readable, ignore
				}
				// Returning null for unmatched names or failed loads lets the runtime report the
				// assembly as not found.
				return null;
			};
			if (!readTolerancesFromXml())
			{
                createNewTolerancesFile();
			}

			if (!readPositionsFromXml())
			{
				throw new System.IO.FileNotFoundException(
					"Error: Configuration file 'servicepositions.xml' not found!", "servicepositions.xml");

            }

			if (!RackParameters.importRackParametersFromXml())
			{
				throw new System.IO.FileNotFoundException(
					"Error: Configuration file 'rackparameters.xml' not found!", "rackparameters.xml");

			}

			// "none" stays until a connect succeeds, and disconnect restores it.
			m_connectedComPortName = "none";
			drabeBexCpy = this;
		}
		~CJalraRio()
		{
		}

		/// <summary>
		/// Body of the life-sign thread. It sends lifeSignCounter to the device every two seconds
		/// and increments it after each send. After runLifeSignThread is cleared, it exits within
		/// about two seconds.
		/// </summary>
		public void sendLifeSign()
		{
			while (runLifeSignThread)
			{
				device.sendLifeSign(lifeSignCounter);
				lifeSignCounter++;
				System.Threading.Thread.Sleep(2000);
			}
		}

		/// <summary>
		/// A reply matches only if its cmd equals cmd, its length equals the number of expected
		/// arguments, and each argument is equal or IGNORE_PARAM. For example, {IGNORE_PARAM}
		/// matches any one-parameter reply with the right id.
		/// </summary>
		private bool checkReceivedMsg(ModernTimesMessage msg, uint cmd, uint[] args)
		{
			if (msg.cmd != cmd)
			{
				return false;
			}

			if (msg.length != args.Length)
			{
				return false;
			}

			for (uint i = 0; i < args.Length; i++)
			{
				if ((args[i] != msg.paramsList.ToArray()[i]) && (args[i] != IGNORE_PARAM))
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Waits up to 100 ms on the receiver for MsgIdNone. handleDAE calls it after an adapter
		/// exception.
		/// </summary>
		private void clearBuffer()
		{
			receiverThread.waitForMessage(EModernTimes_MsgIdCode.eModernTimes_MsgIdNone, 100);
		}

		/// <summary>
		/// A fatal error takes precedence over a command rejection. When neither is present, the
		/// returned error is empty.
		/// </summary>
		private DrabeBexError getDeviceError()
		{
			DrabeBexError err = new DrabeBexError();
			//check for fatal device errors.
			if (receiverThread.isFatalError())
			{
				err.setFatalError(receiverThread.getFatalError());
			}
			else if (receiverThread.isCmdRejectionError())
			{
				err.setCmdRejectionError(receiverThread.getCmdRejectionError());
			}
			return err;
		}

		/// <summary>
		/// Makes the same check as getDeviceError, but writes into the caller's error and reports
		/// whether anything was set.
		/// </summary>
		private bool deviceErrorOccurred(ref DrabeBexError err)
		{
			//check for fatal device errors.
			if (receiverThread.isFatalError())
			{
				err.setFatalError(receiverThread.getFatalError());
				return true;
			}
			else if (receiverThread.isCmdRejectionError())
			{
				err.setCmdRejectionError(receiverThread.getCmdRejectionError());
				return true;
			}
			return false;
		}

		/// <summary>
		/// Waits up to timeout milliseconds for msgId. A missing or non-matching reply returns
		/// false, with err carrying the receiver's fatal or rejection error if one exists and a
		/// Timeout for msgId otherwise.
		/// </summary>
		private bool waitForDeviceMsg(EModernTimes_MsgIdCode msgId, int timeout,
					uint[] args, ref DrabeBexError err)
		{
			ModernTimesMessage msg = receiverThread.waitForMessage(msgId, timeout);

			 if (!checkReceivedMsg(msg, (uint)msgId, args))
			{
				if (deviceErrorOccurred(ref err))
				{
					return false;
				}
				//did not receive correct reply
				err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_Timeout, msgId);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Both overloads finalize the exception and clear the receive buffer. The second also
		/// records the message on err and returns that same object.
		/// </summary>
		private void handleDAE(CDeviceAdapterException e)
		{
			e.finalize();
			clearBuffer();
		}
		private DrabeBexError handleDAE(CDeviceAdapterException e, DrabeBexError err)
		{
			err.handleException(e.Message);
			e.finalize();
			clearBuffer();
			return err;
		}
		/// <summary>
		/// A test may start only from notStarted, finished or canceled. Any other state, such as
		/// running or cancelRequested, blocks it.
		/// </summary>
		private bool startTestAllowed(EDrabeBexTestState testState)
		{
			if (
				(testState == EDrabeBexTestState.notStarted) ||
				(testState == EDrabeBexTestState.finished) ||
				(testState == EDrabeBexTestState.canceled))
			{
				return true;
			}
			return false;
		}

		private bool isTestActive()
		{
			return !startTestAllowed(testState);
		}

		/// <summary>
		/// Stores the state even when fireEvent is false, so isTestActive and startTestAllowed see
		/// it at once.
		/// </summary>
		private void updateTestState(EDrabeBexTestState state, bool fireEvent)
		{
			testState = state;

			if (fireEvent)
			{
				onEvtTestStateUpdate(testState);
			}
		}

		/// <summary>
		/// The handler is copied to a local before the null check, so an unsubscribe between the
		/// check and the call cannot turn it null.
		/// </summary>
		protected virtual void onEvtTestStateUpdate(EDrabeBexTestState state)
		{
			EventHandler<jalraRio.EDrabeBexTestState> _EvtTestStateUpdateHandle = evtTestStateUpdate;
			if (_EvtTestStateUpdateHandle != null)
			{
				_EvtTestStateUpdateHandle(this, state);
			}

		}
		protected virtual void onEvtDrabeBexNotifReceived(EDrabeBexNotif notif)
		{
			EventHandler<EDrabeBexNotif> _EvtDrabeBexNotifReceivedHandle = evtDrabeBexNotifReceived;
			if (_EvtDrabeBexNotifReceivedHandle != null)
			{
				_EvtDrabeBexNotifReceivedHandle(this, notif);
			}
		}
		protected virtual void onEvtDrabeBexErrorNotifReceived(DrabeBexError err)
		{
			EventHandler<DrabeBexError> _EvtDrabeBexErrorNotifReceivedHandler = evtDrabeBexErrorNotifReceived;
			if (_EvtDrabeBexErrorNotifReceivedHandler != null)
			{
				_EvtDrabeBexErrorNotifReceivedHandler(this, err);
			}
		}
		protected virtual void onEvtDrabeBexPressureNotifReceived(
				DrabeBexPXPressureEventArgs pxPressureEventArgs)
		{
			EventHandler<DrabeBexPXPressureEventArgs> _EvtDrabeBexPressureNotifReceivedHandler = evtDrabeBexPressureNotifReceived;

			if (_EvtDrabeBexPressureNotifReceivedHandler != null)
			{
				_EvtDrabeBexPressureNotifReceivedHandler(this, pxPressureEventArgs);
			}
		}
		protected virtual void onEvtUserInputRequired(EDrabeBexUserInstruction instruction)
		{
            EventHandler<EDrabeBexUserInstruction> _EvtUserInputRequiredHandler = evtUserInputRequired;
			if (_EvtUserInputRequiredHandler != null)
			{
				_EvtUserInputRequiredHandler(this, instruction);
			}
		}

		/// <summary>
		/// connect calls this once for each new ReceiverThread. Because disconnect disposes the
		/// receiver and sets it to null, the next connect registers on the new instance.
		/// </summary>
		public void registerReceiverThreadEvts()
		{
			receiverThread.evtDrabeBexNotifReceived += evtHandler_notifReceived;
			receiverThread.evtDrabeBexPressureNotifReceived
					+= evtHandler_pressureNotifReceived;
		}
		/// <summary>
		/// For a fatal notification, the receiver's fatal or rejection error is preferred, with
		/// getLastError as the fallback. The four listed test notifications are forwarded
		/// unchanged, and any other notification is dropped.
		/// </summary>
		private void evtHandler_notifReceived(object sender, EDrabeBexNotif notif)
		{
			DrabeBexError err = new DrabeBexError();
			switch (notif)
			{
				case EDrabeBexNotif.notif_fatalError:
					if ( !deviceErrorOccurred(ref err))
					{
						err = getLastError();
					}
					onEvtDrabeBexErrorNotifReceived(err);
					break;

				case EDrabeBexNotif.notif_testStart:
				case EDrabeBexNotif.notif_missionPlan_finished:
				case EDrabeBexNotif.notif_testWarning:
				case EDrabeBexNotif.notif_testFinished:
					onEvtDrabeBexNotifReceived(notif);
					break;
			}


		}
		/// <summary>
		/// pressure[0] is stored as pxPressure and pressure[1] as pxPressureAvrg, so the array must
		/// hold at least two values. With logging on, they are written as "value0;value1".
		/// </summary>
		private void evtHandler_pressureNotifReceived(object sender,
				DrabeBexPXPressureEventArgs pxPressureEventArgs)
		{
			onEvtDrabeBexPressureNotifReceived(pxPressureEventArgs);
			pxPressure = pxPressureEventArgs.pressure[0];
			pxPressureAvrg = pxPressureEventArgs.pressure[1];
			waitHandlePressureNotifReceived.Set();

            if (doPXPressureLogging)
			{
				pxPressureLogger.logData(pxPressureEventArgs.pressure[0].ToString()
						+ ";" + pxPressureEventArgs.pressure[1].ToString(), true);
			}
        }

		/// <summary>
		/// Refuses with UnableToStart/TestRunning while a test is active. Otherwise it sets up
		/// cancellation, moves to running and fires the state event. Callers pair it with
		/// finalizeAsyncTest.
		/// </summary>
		private DrabeBexError prepareAsyncTest(CancellationToken token)
		{
			DrabeBexError err = new DrabeBexError();

			if (!startTestAllowed(testState))
			{
				err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_UnableToStart,
						EDrabeBexErrorSource.eDrabeBexErrorSource_DrabeBex,
						EDrabeBexErrorDetail.eDrabeBexErrorDetail_TestRunning);
				return err;
			}

			if (imCts == null || imCts.IsCancellationRequested)
			{
				imCts = new CancellationTokenSource();
			}

			// The linked token is cancelled when either the caller's token or stopTest cancels.
			linkedCts = CancellationTokenSource.CreateLinkedTokenSource(token, imCts.Token);
			updateTestState(EDrabeBexTestState.running, true);

			return err;
		}

		/// <summary>
		/// cancelRequested becomes canceled. canceled stays as it is, without a second event. Any
		/// other state becomes finished. linkedCts is disposed here, and the next prepareAsyncTest
		/// creates a fresh one.
		/// </summary>
		private void finalizeAsyncTest ()
		{
			switch (testState)
			{
				case EDrabeBexTestState.cancelRequested:
					updateTestState(EDrabeBexTestState.canceled, true);
					break;
				case EDrabeBexTestState.canceled:
					break;
				default:
					updateTestState(EDrabeBexTestState.finished, true);
					break;
			}
			linkedCts.Dispose();
		}

        #endregion

        #region Public Functions
        /// <summary>
        /// Connects to the first COM port without starting the life-sign thread.
        /// </summary>
        public bool connect()
		{
			return connect(false);
		}

		/// <summary>
		/// Returns true immediately if already connected, without changing anything. The device and
		/// receiver are created on first use, and only COM port index 0 is tried. With no ports,
		/// the result is false and connected stays false.
		/// </summary>
		public bool connect(bool lifeSign)
		{
			bool flag = false;
			if (connectionstate.connected)
			{
				return true;
			}

			if (device == null)
			{
				device = new CDeviceAdapter();
			}

			if (receiverThread == null)
			{
				receiverThread = new ReceiverThread(device);
				registerReceiverThreadEvts();
			}
			try
			{
				// first try to connect to a real module
				if (device.getNofComPorts() > 0)
				{
					string comport = device.getComPortName(0);
					// Prefixes the port with the \\.\ device-namespace form, for example COM3
					// becomes \\.\COM3. m_connectedComPortName keeps the plain name.
					string comPortRessourcePath = "\\\\.\\" + comport;
					if (device.initializeConnection(comPortRessourcePath))
					{
						m_connectedComPortName = comport;
						flag = true;
					}
				}
				

			}
			catch (CDeviceAdapterException e)
			{
				e.finalize();
				return false;
			}

			// The non-short-circuit & on two bools gives the same result as &&. The life-sign
			// thread starts only when the connection succeeded and was requested.
			if (flag & lifeSign)
			{
				runLifeSignThread = true;
				lifeSignThread = new Thread(sendLifeSign);
				lifeSignThread.Start();
			}
			
			connectionstate.connected = flag;
			return flag;
		}

		public bool connect(string comPort)
		{
			return connect(comPort, false);
		}
		/// <summary>
		/// Adds the \\.\ prefix only when it is missing, so "COM12" and "\\.\COM12" both work. The
		/// stored port name is the string as passed.
		/// </summary>
		public bool connect(string comPort, bool lifeSign)
		{
			bool flag = false;
			if (connectionstate.connected)
			{
				return true;
			}

			if (device == null)
			{
				device = new CDeviceAdapter();
			}

			if (receiverThread == null)
			{
				receiverThread = new ReceiverThread(device);
				registerReceiverThreadEvts();
			}
			try
			{
				// first try to connect to a real module
				{
					string comPortRessourcePath = comPort;
					if (!comPortRessourcePath.StartsWith("\\\\.\\"))
					{
						comPortRessourcePath = "\\\\.\\" + comPortRessourcePath;
					}
					if (device.initializeConnection(comPortRessourcePath))
					{
						m_connectedComPortName = comPort;
						flag = true;
					}
					// flag is reassigned from the adapter's own isConnected, so the final state
					// follows the adapter rather than the initializeConnection result.
					flag = device.isConnected();
				}


			}
			catch (CDeviceAdapterException e)
			{
				e.finalize();
				return false;
			}

			if (flag & lifeSign)
			{
				runLifeSignThread = true;
				lifeSignThread = new Thread(sendLifeSign);
				lifeSignThread.Start();
			}

			connectionstate.connected = flag;
			return flag;
		}

		/// <summary>
		/// Connects to an external simulation on the local loopback address, with the life sign
		/// always off.
		/// </summary>
		public bool connectSim()
		{
			return connect_tcpip("127.0.0.1");
		}
			
		private bool connect_tcpip(string ipAddress)
		{
			bool flag = false;
			bool lifeSign = false;

			if (connectionstate.connected)
			{
				return true;
			}

			if (device == null)
			{
				device = new CDeviceAdapter();
			}

			if (receiverThread == null)
			{
				receiverThread = new ReceiverThread(device);
				registerReceiverThreadEvts();
			}
			try
			{
				flag = device.initializeConnectionToExtSimulation(ipAddress);
			}
			catch (CDeviceAdapterException e)
			{
				e.finalize();
				return false;
			}

			if (flag & lifeSign)
			{
				runLifeSignThread = true;
				lifeSignThread = new Thread(sendLifeSign);
				lifeSignThread.Start();
			}
			connectionstate.connected = flag;
			return flag;
		}
 
		public string getConnectedComPortName()
		{
			return m_connectedComPortName;
		}

		/// <summary>
		/// Creates the adapter if needed but does not connect. It returns port names in adapter
		/// order, or an empty list when there are none.
		/// </summary>
		public List<string> getComPortList()
		{
			List<string> list = new List<string>();
			if (device == null)
			{
				device = new CDeviceAdapter();
			}
			uint num = device.getNofComPorts();
			if (num < 1u)
			{
				return list;
			}
			for (uint num2 = 0u; num2 < num; num2 += 1u)
			{
				list.Add(device.getComPortName(num2));
			}
			return list;
		}
        
		/// <summary>
		/// The connected flag is cleared first, so the other calls return early during teardown,
		/// and again once the receiver has stopped, which sets it on every message it receives.
		/// The life-sign thread stops on its next loop check. It is not joined.
		/// </summary>
		public bool disconnect()
		{
			// An adapter exception from uninitializeConnection skips the rest of the teardown,
			// including the receiver, the heating thread and the port name, and returns false.
			bool flag = true;
			connectionstate.connected = false;
			if (lifeSignThread != null)
			{
				runLifeSignThread = false;
			}
			try
			{
				if (device != null)
				{
					device.uninitializeConnection();
				}
				if (receiverThread != null)
				{
					receiverThread.Dispose();
					receiverThread = null;
				}
				connectionstate.connected = false;
				if (pxHeatingThread != null)
				{
					abortPXHeatingThread();
					pxHeatingThread = null;
				}

				m_connectedComPortName = "none";
			}
			catch (CDeviceAdapterException e)
			{
				e.finalize();
				return false;
			}

			return flag;
		}

		public bool isConnected()
		{
			return (connectionstate.connected);
		}

		/// <summary>
		/// Does nothing when disconnected. Adapter exceptions are swallowed, and connection state
		/// is left unchanged.
		/// </summary>
		public void reboot()
		{
			if (!connectionstate.connected)
			{
				return;
			}
			try
			{
				device.reboot();
			}
			catch (CDeviceAdapterException e)
			{
				e.finalize();
			}
		}

		/// <summary>
		/// Cancelling imCts reaches the running test through linkedCts. prepareAsyncTest replaces
		/// the cancelled source before the next test.
		/// </summary>
		public void stopTest()
		{
			imCts.Cancel();
		}

		/// <summary>
		/// Reports the version of this library assembly, not the device firmware.
		/// </summary>
		public string getDrabeBexLibraryVersion()
		{
			return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
		#endregion

		#region Module Info
		/// <summary>
		/// Returns "" both when disconnected and when the adapter throws.
		/// </summary>
		public string getInstrumentName()
		{
			if (!connectionstate.connected)
			{
				return "";
			}

			string result = "";
			try
			{
				result = device.getInstrumentType();
			}
			catch (CDeviceAdapterException e)
			{
				e.finalize();
			}
			return result;
		}
		/// <summary>
		/// Formats the major version and the two-digit minor version, for example 3 and 7 give
		/// "3.07". The patch and build values are read but not shown. After an adapter exception,
		/// the result is "0.00".
		/// </summary>
		public unsafe string getSoftwareVersion()
		{
			if (!connectionstate.connected)
			{
				return "";
			}

			uint majorVer_, minorVer_, patchVer_;

			try
			{
				uint buildVer;
				device.getSoftwareVersion(&majorVer_, &minorVer_, &patchVer_, &buildVer);
			}
			catch (CDeviceAdapterException e)
			{
				majorVer_ = minorVer_ = patchVer_ = 0;
				e.finalize();
			}

			return majorVer_.ToString() + "." + minorVer_.ToString("D2");
		}
		public string getSerialNumber()
		{
			if (!connectionstate.connected)
			{
				return "";
			}

			string snr = "";
			try
			{
				snr = device.getSerialNumber();
			}
			catch (CDeviceAdapterException e)
			{
				e.finalize();
			}
			return snr;
		}
		/// <summary>
		/// Rejects only the empty string, and makes no connection check. After the write, it pauses
		/// one second.
		/// </summary>
		public DrabeBexError setSerialNumber (string snr)
		{
			DrabeBexError err = new DrabeBexError();

			if (snr == "")
			{
				//sn empty
				err.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_InvalidParam, "SN", snr);
				return err;
			}

			try
			{
				device.setSerialNumber(snr);

				Thread.Sleep (1000);
			}
			catch (CDeviceAdapterException e)
			{
				err.handleException(e.Message);
				e.finalize();
			}
			return err;
		}

		/// <summary>
		/// When disconnected, returns a placeholder message with cmd 0, length 0 and an empty
		/// parameter list instead of reading the receiver log.
		/// </summary>
		public ModernTimesMessage getMsgFromLog(uint nr)
		{
			if (!connectionstate.connected)
			{
				ModernTimesMessage emptyMsg = new ModernTimesMessage();
				emptyMsg.cmd = 0;
				emptyMsg.length = 0;
				emptyMsg.paramsList = new List<uint>();
				return emptyMsg;
			}

			return receiverThread.getLastMsg(nr);
		}

		/// <summary>
		/// Name, serial and software version come from their own methods, which return "" or "0.00"
		/// on failure without affecting success. success depends only on the device id, hardware
		/// revision and device type reads in the try block.
		/// </summary>
		public unsafe DrabeBexInstrumentInfo getInstrumentInfo()
		{
			DrabeBexInstrumentInfo info = new DrabeBexInstrumentInfo();
			info.error = new DrabeBexError();

			if (!connectionstate.connected)
			{
				info.success = false;
				info.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
				return info;
			}
			info.instrumentType = getInstrumentName();
			info.serialNumber = getSerialNumber();
			info.softwareVersion = getSoftwareVersion();

			try
			{
				info.deviceId = device.getUniqueDeviceId();

				uint hwMajor = 0, hwMinor = 0;
				device.getHWRevision(&hwMajor, &hwMinor);
				// Minor is not padded here, so 2 and 1 give "2.1", unlike the two-digit minor in
				// getSoftwareVersion.
				info.hardwareVersion = hwMajor.ToString() + "." + hwMinor.ToString();

				uint pt = 0, pf = 0, pe = 0;
				device.getDeviceType(&pt, &pf, &pe);
				// The raw values are cast to the enums without a range check, and the LARS form is
				// derived from deviceType.
				info.devicePlatform = (EModernTimes_DevicePlatform)pt;
				info.deviceSize = (EModernTimes_DeviceSize)pf;
				info.deviceType = (EModernTimes_DeviceType)pe;
				info.deviceTypeLars = convertDeviceTypeToLARSFormat(info.deviceType);

				info.success = true;
			}
			catch (CDeviceAdapterException e)
			{
				info.success = false;
				info.error.handleException(e.Message);
				e.finalize();
			}
			return info;
		}

        /// <summary>
        /// Pauses one second after writing the revision before returning.
        /// </summary>
        public DrabeBexError setHardwareRevision (uint major, uint minor)
		{
			DrabeBexError result = new DrabeBexError();
			if (!connectionstate.connected)
			{
				result.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
				return result;
			}
			try
			{
				device.setHWRevision(major, minor);
				Thread.Sleep(1000);
			}
			catch (CDeviceAdapterException e)
			{
				result.handleException(e.Message);
				e.finalize();
			}
			return result;
		}
		/// <summary>
		/// major and minor are left unchanged when disconnected or when the adapter throws.
		/// </summary>
		public unsafe DrabeBexError getHardwareRevision(ref uint major, ref uint minor)
		{
			DrabeBexError result = new DrabeBexError();
			if (!connectionstate.connected)
			{
				result.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);
				return result;
			}
			try
			{
				uint hwMajor = 0, hwMinor = 0;
				device.getHWRevision(&hwMajor, &hwMinor);
				major = hwMajor;
				minor = hwMinor;
			}
			catch (CDeviceAdapterException e)
			{
				result.handleException(e.Message);
				e.finalize();
			}
			return result;
		}

		#endregion

		/// <summary>
		/// Voltage and current are read and checked independently. A value fails only when it is
		/// strictly below its minimum or above its maximum, so readings equal to a limit pass.
		/// Current is still checked after a voltage failure.
		/// </summary>
		public DrabeBexPowerSupplyResults checkPowerSupply()
		{

			DrabeBexPowerSupplyResults result = new DrabeBexPowerSupplyResults();
			result.error = new DrabeBexError();
			result.success = true;

			if (!connectionstate.connected)
			{
				result.success = false;
				result.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_NoConnection);

				return result;
			}

			try
			{
				result.voltage = device.getSensorValueTest((uint)EModernTimes_SensorStateTest.ADC_Voltage);
				result.voltage_success = true;
				if ((result.voltage < TOL.supplyVoltage_min) || (result.voltage > TOL.supplyVoltage_max))
				{
					result.success = false;
					result.voltage_success = false;
					result.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_OutOfRange,
							  EDrabeBexErrorSource.eDrabeBexErrorSource_PowerSupply,
							  EDrabeBexErrorDetail.eDrabeBexErrorDetail_PowerSupplyVoltage);
					// The voltage values are divided by 1000 and reported in V with one decimal,
					// for example 23500 becomes 23.5. Current below is reported in mA with no
					// decimals.
					result.error.addErrorDetailMeasValue(
						(float)result.voltage / 1000,
						(float)TOL.supplyVoltage_min / 1000,
						(float)TOL.supplyVoltage_max / 1000, "V", 1);
				}

				result.current = device.getSensorValueTest((uint)EModernTimes_SensorStateTest.ADC_Current);
				result.current_success = true;
				if ((result.current < TOL.supplyCurrent_min) || (result.current > TOL.supplyCurrent_max))
				{
					result.success = false;
					result.current_success = false;
					result.error.setError(EDrabeBexErrorCode.eDrabeBexErrorCode_OutOfRange,
							  EDrabeBexErrorSource.eDrabeBexErrorSource_PowerSupply,
							  EDrabeBexErrorDetail.eDrabeBexErrorDetail_PowerSupplyCurrent);
					result.error.addErrorDetailMeasValue(
						(float)result.current,
						(float)TOL.supplyCurrent_min,
						(float)TOL.supplyCurrent_max, "mA", 0);
				}
			}
			catch (CDeviceAdapterException e)
			{
				// An exception during the current read leaves the voltage fields already filled
				// in.
				result.success = false;
				result.error.handleException(e.Message);
				e.finalize();
			}
			return result;
		}
	}
}
