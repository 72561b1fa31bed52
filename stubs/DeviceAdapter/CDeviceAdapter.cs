// Stand-in for CDeviceAdapter of the vendor DeviceAdapter assembly: the link to the sample
// changer. It opens the instrument's serial port (or, for the external simulation, a TCP
// connection), frames each command (ModernTimesFrame), reads the instrument's messages on its own
// thread and hands them out through receive(). Commands whose answer jalraRio awaits itself go out
// under their EModernTimes_MsgIdCode; every call that returns a value waits here for the answer
// to its request and turns a rejection into a CDeviceAdapterException.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

namespace DeviceAdapter
{
    /// <summary>
    /// Requests that the adapter answers itself; numbered above the message ids of the protocol.
    /// </summary>
    internal enum EAdapterRequest
    {
        GetBeakerPresent = 1000,
        GetChannelOneWireType,
        GetChannelOneWireUid,
        GetChannelPresent,
        GetHeatingTemperature,
        GetDeviceType,
        GetGasFlow,
        GetHWRevision,
        GetHeatingState,
        GetInstrumentType,
        GetLastError,
        GetLastStoredError,
        GetMotorAdjustment,
        GetOptions,
        GetOvenState,
        GetOvenTestCommand,
        GetProductionInfo,
        GetRackInfo,
        GetRackPresent,
        GetRackType,
        GetRackPosition,
        GetBarcodeSampleData,
        GetRfidInventory,
        GetRfidRSSI,
        GetSensorValueTest,
        GetSerialNumber,
        GetServiceDate,
        GetSoftwareVersion,
        GetState,
        GetTemperature,
        GetTitrationHead,
        GetTowerType,
        GetUniqueDeviceId,
        GetUpdatePercent,
        GetUpdateState,
        SetChannelOneWireType,
        SetDeviceType,
        SetHWRevision,
        SetProductionInfo,
        SetSensorValueTest,
        SetSerialNumber,
        SetServiceDate,
        ReadChannelOneWireData,
        WriteChannelOneWireData,
        ReadRS232Direct,
        WriteRS232Direct,
        ReadRfidDirect,
        WriteRfidDirect,
        ReadBarcodeSampleData,
        FirmwareData,
        FirmwareUpdate,
        StopAll,
        StopHeating,
        StopOven,
        SendLifeSign,
        Reboot
    }

    public class CDeviceAdapter
    {
        /// <summary>
        /// TCP port of the external simulation; the environment variable
        /// DEVICEADAPTER_SIMULATION_PORT points it elsewhere.
        /// </summary>
        private const int SIMULATION_PORT = 50123;
        private const int BAUD_RATE = 115200;
        private const int REQUEST_TIMEOUT_MS = 3000;
        private const int FIRMWARE_CHUNK = 200;

        private readonly object sync = new object();
        private readonly object requestLock = new object();
        private readonly object writeLock = new object();
        private readonly Queue<ModernTimesMessage> inbox = new Queue<ModernTimesMessage>();
        private readonly Dictionary<uint, int> receivedAbsPositions = new Dictionary<uint, int>();
        private IDisposable connection;
        private Stream link;
        private bool initialized;
        private bool linkUp;
        private int framingErrors;
        private uint pendingRequest;
        private ModernTimesMessage pendingAnswer;

        #region Connection

        public uint getNofComPorts()
        {
            return (uint)SerialPort.GetPortNames().Length;
        }

        public string getComPortName(uint index)
        {
            return SerialPort.GetPortNames()[index];
        }

        /// <summary>
        /// Opens the serial port; the Windows device path prefix "\\.\" is accepted.
        /// </summary>
        public bool initializeConnection(string portName)
        {
            string name = portName.StartsWith(@"\\.\") ? portName.Substring(4) : portName;
            SerialPort port = new SerialPort(name, BAUD_RATE);
            try
            {
                port.Open();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is InvalidOperationException)
            {
                port.Dispose();
                return false;
            }
            attach(port, port.BaseStream);
            return true;
        }

        public bool initializeConnectionToExtSimulation(string ipAddress)
        {
            string setting = Environment.GetEnvironmentVariable("DEVICEADAPTER_SIMULATION_PORT");
            TcpClient client = new TcpClient();
            try
            {
                client.Connect(ipAddress, string.IsNullOrEmpty(setting) ? SIMULATION_PORT : int.Parse(setting));
            }
            catch (SocketException)
            {
                client.Close();
                return false;
            }
            client.NoDelay = true;
            attach(client, client.GetStream());
            return true;
        }

        public void uninitializeConnection()
        {
            IDisposable old;
            lock (sync)
            {
                old = connection;
                connection = null;
                link = null;
                initialized = false;
                linkUp = false;
                Monitor.PulseAll(sync);
            }
            if (old != null)
            {
                old.Dispose();
            }
        }

        /// <summary>
        /// True from a successful initialization until uninitializeConnection, also when the link
        /// has broken in between.
        /// </summary>
        public bool isConnected()
        {
            lock (sync)
            {
                return initialized;
            }
        }

        /// <summary>
        /// Hands out the next message of the instrument. Waits while the link is up; reports Error
        /// when the link has broken while initialized, Timeout after 100 ms without a link.
        /// </summary>
        public EDeviceAdapterReceiveResult receive(ModernTimesMessage message)
        {
            lock (sync)
            {
                while (inbox.Count == 0 && framingErrors == 0)
                {
                    if (initialized && !linkUp)
                    {
                        return EDeviceAdapterReceiveResult.eDeviceAdapterReceiveResult_Error;
                    }
                    if (linkUp)
                    {
                        Monitor.Wait(sync);
                    }
                    else if (!Monitor.Wait(sync, 100))
                    {
                        return EDeviceAdapterReceiveResult.eDeviceAdapterReceiveResult_Timeout;
                    }
                }
                if (framingErrors > 0)
                {
                    framingErrors--;
                    return EDeviceAdapterReceiveResult.eDeviceAdapterReceiveResult_FramingError;
                }
                ModernTimesMessage next = inbox.Dequeue();
                message.cmd = next.cmd;
                message.length = next.length;
                message.paramsList = next.paramsList;
                return EDeviceAdapterReceiveResult.eDeviceAdapterReceiveResult_Ok;
            }
        }

        private void attach(IDisposable newConnection, Stream stream)
        {
            uninitializeConnection();
            lock (sync)
            {
                connection = newConnection;
                link = stream;
                initialized = true;
                linkUp = true;
                framingErrors = 0;
                inbox.Clear();
                receivedAbsPositions.Clear();
            }
            new Thread(readLoop) { IsBackground = true, Name = "DeviceAdapter reader" }.Start(stream);
        }

        private void readLoop(object state)
        {
            Stream stream = (Stream)state;
            while (true)
            {
                ModernTimesMessage message = null;
                bool framingError = false;
                try
                {
                    message = ModernTimesFrame.decode(stream);
                }
                catch (InvalidDataException)
                {
                    framingError = true;
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                }
                lock (sync)
                {
                    if (stream != link)
                    {
                        return;
                    }
                    if (framingError)
                    {
                        framingErrors++;
                    }
                    else if (message == null)
                    {
                        linkUp = false;
                    }
                    else
                    {
                        dispatch(message);
                    }
                    Monitor.PulseAll(sync);
                    if (!linkUp)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The answer (or rejection) of the pending request goes to its caller; everything else is
        /// queued for receive(). Reported absolute positions are kept for getReceivedAbsPosition.
        /// </summary>
        private void dispatch(ModernTimesMessage message)
        {
            bool rejection = message.cmd == (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdCmdRejection;
            if (pendingRequest != 0 &&
                (message.cmd == pendingRequest || rejection && message.length > 0 && message.paramsList[0] == pendingRequest))
            {
                pendingAnswer = message;
                return;
            }
            if ((message.cmd == (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdGetAbsPosition ||
                 message.cmd == (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdAbsPositionReached) && message.length >= 2)
            {
                receivedAbsPositions[message.paramsList[0]] = (int)message.paramsList[1];
            }
            inbox.Enqueue(message);
        }

        private void send(uint id, params uint[] parameters)
        {
            Stream stream;
            lock (sync)
            {
                stream = linkUp ? link : null;
            }
            if (stream == null)
            {
                throw new CDeviceAdapterException(failure("NoConnection", id));
            }
            byte[] frame = ModernTimesFrame.encode(id, parameters);
            try
            {
                lock (writeLock)
                {
                    stream.Write(frame, 0, frame.Length);
                    stream.Flush();
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                throw new CDeviceAdapterException(failure("NoConnection", id));
            }
        }

        private void send(EModernTimes_MsgIdCode id, params uint[] parameters)
        {
            send((uint)id, parameters);
        }

        /// <summary>
        /// Sends a request and waits for its answer. A rejection by the instrument is thrown in the
        /// form "eErrorCode_Autosampler_CommandDenied, MsgId:(hex), Code:(reason)".
        /// </summary>
        private List<uint> request(EAdapterRequest op, params uint[] parameters)
        {
            uint id = (uint)op;
            lock (requestLock)
            {
                lock (sync)
                {
                    pendingRequest = id;
                    pendingAnswer = null;
                }
                ModernTimesMessage answer;
                try
                {
                    send(id, parameters);
                    lock (sync)
                    {
                        DateTime end = DateTime.UtcNow.AddMilliseconds(REQUEST_TIMEOUT_MS);
                        while (pendingAnswer == null && linkUp && DateTime.UtcNow < end)
                        {
                            Monitor.Wait(sync, end - DateTime.UtcNow);
                        }
                        answer = pendingAnswer;
                    }
                }
                finally
                {
                    lock (sync)
                    {
                        pendingRequest = 0;
                        pendingAnswer = null;
                    }
                }
                if (answer == null)
                {
                    throw new CDeviceAdapterException(failure("Timeout", id));
                }
                if (answer.cmd != id)
                {
                    string code = answer.length > 1 ? answer.paramsList[1].ToString() : "";
                    throw new CDeviceAdapterException(failure("CommandDenied", id) + ", Code:" + code);
                }
                return answer.paramsList;
            }
        }

        private static string failure(string what, uint id)
        {
            return "eErrorCode_Autosampler_" + what + ", MsgId:" + id.ToString("X");
        }

        private int value(EAdapterRequest op, params uint[] parameters)
        {
            return (int)request(op, parameters)[0];
        }

        private string text(EAdapterRequest op, params uint[] parameters)
        {
            return new string(request(op, parameters).ConvertAll(c => (char)c).ToArray());
        }

        private List<byte> bytes(EAdapterRequest op, params uint[] parameters)
        {
            return request(op, parameters).ConvertAll(b => (byte)b);
        }

        private static uint[] join(uint[] head, IEnumerable<byte> data)
        {
            List<uint> all = new List<uint>(head);
            foreach (byte b in data)
            {
                all.Add(b);
            }
            return all.ToArray();
        }

        private static uint[] join(uint[] head, string data)
        {
            List<uint> all = new List<uint>(head);
            foreach (char c in data)
            {
                all.Add(c);
            }
            return all.ToArray();
        }

        #endregion

        #region Commands answered through receive()

        public void resetDevice()
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdInitDevice);
        }

        public void getAbsPosition(uint motorId)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdGetAbsPosition, motorId);
        }

        /// <summary>
        /// The position last reported for the motor by a GetAbsPosition or AbsPositionReached
        /// message.
        /// </summary>
        public int getReceivedAbsPosition(uint motorId)
        {
            lock (sync)
            {
                int position;
                if (!receivedAbsPositions.TryGetValue(motorId, out position))
                {
                    throw new CDeviceAdapterException(failure("NoData", (uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdGetAbsPosition));
                }
                return position;
            }
        }

        public void gotoTestPosition(uint motorId, int position)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdGotoAbsPosition, motorId, (uint)position);
        }

        public void saveMotorAdjustment(uint motorId, int adjustment)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdSaveMotorAdjustment, motorId, (uint)adjustment);
        }

        public void sendMotorTestCommand(uint motorId, uint command, uint parameter)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdMotorTestCommand, motorId, command, parameter);
        }

        public void sendMotorTestCommand(uint motorId, uint command, uint parameter1, uint parameter2)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdMotorTestCommand, motorId, command, parameter1, parameter2);
        }

        public void sendSimulateTestCommand(uint test, uint mode)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdSimulationTestCommand, test, mode);
        }

        public void moveRackToPosition(uint stationId, uint beakerNr, uint direction, bool secondTowerFollows)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveRackToPosition, stationId, beakerNr, direction, secondTowerFollows ? 1u : 0u);
        }

        public void moveRackToRelPosition(uint stationId, uint beakerSteps, uint direction, bool secondTowerFollows)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveRackToRelPosition, stationId, beakerSteps, direction, secondTowerFollows ? 1u : 0u);
        }

        public void moveLiftToPosition(uint towerId, uint positionId, uint dmm)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveLiftToPosition, towerId, positionId, dmm);
        }

        public void moveArmToPosition(uint towerId, uint positionId, uint position)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveArmToPosition, towerId, positionId, position);
        }

        public void getLiftPositionId(uint towerId)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdGetLiftPosition, towerId);
        }

        public void setMaxLiftSpeed(uint towerId, uint speed)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetMaxLiftSpeed, towerId, speed);
        }

        public void setBeakerHeight(uint towerId, uint height)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetBeakerHeight, towerId, height);
        }

        public void setRackType(int rackType)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetRackType, (uint)rackType);
        }

        public void setTowerType(uint towerId, ModernTimesTowerTypeInfo info)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetTowerType, towerId, (uint)info.m_towerType, (uint)info.m_towerOrientation);
        }

        public void setChannelState(uint channel, bool on)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState, channel, on ? 1u : 0u);
        }

        public void setChannelStateWithNotif(uint channel, bool on)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelStateWithNotif, channel, on ? 1u : 0u);
        }

        public void setChannelSpeed(uint channel, uint speed, uint direction)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelSpeed, channel, speed, direction);
        }

        public void setOvenTestCommand(uint command, uint value)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdOvenTestCommand, command, value);
        }

        /// <summary>
        /// Temperatures and slopes travel in tenths.
        /// </summary>
        public void setTargetTemperatureAndSlope(float temperature, float slope)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetTargetTemperatureAndSlope, (uint)(temperature * 10), (uint)(slope * 10));
        }

        public void setHeatingTemperatureAndSlope(float temperature, float slope)
        {
            send(EModernTimes_MsgIdCode.eModernTimes_MsgIdSetHeatingTemperatureAndSlope, (uint)(temperature * 10), (uint)(slope * 10));
        }

        /// <summary>
        /// The instrument reports the end of the read with ReadSampleDataDone.
        /// </summary>
        public void readBarcodeSampleData()
        {
            send((uint)EAdapterRequest.ReadBarcodeSampleData);
        }

        #endregion

        #region Requests

        public int getState()
        {
            return value(EAdapterRequest.GetState);
        }

        public string getInstrumentType()
        {
            return text(EAdapterRequest.GetInstrumentType);
        }

        public string getSerialNumber()
        {
            return text(EAdapterRequest.GetSerialNumber);
        }

        public void setSerialNumber(string serialNumber)
        {
            request(EAdapterRequest.SetSerialNumber, join(new uint[0], serialNumber));
        }

        public string getUniqueDeviceId()
        {
            return text(EAdapterRequest.GetUniqueDeviceId);
        }

        public unsafe void getSoftwareVersion(uint* major, uint* minor, uint* patch, uint* build)
        {
            List<uint> v = request(EAdapterRequest.GetSoftwareVersion);
            *major = v[0];
            *minor = v[1];
            *patch = v[2];
            *build = v[3];
        }

        public unsafe void getHWRevision(uint* major, uint* minor)
        {
            List<uint> v = request(EAdapterRequest.GetHWRevision);
            *major = v[0];
            *minor = v[1];
        }

        public void setHWRevision(uint major, uint minor)
        {
            request(EAdapterRequest.SetHWRevision, major, minor);
        }

        public unsafe void getDeviceType(uint* platform, uint* size, uint* type)
        {
            List<uint> v = request(EAdapterRequest.GetDeviceType);
            *platform = v[0];
            *size = v[1];
            *type = v[2];
        }

        public void setDeviceType(uint platform, uint type)
        {
            request(EAdapterRequest.SetDeviceType, platform, type);
        }

        public unsafe void getProductionInfo(int* site, int* year, int* calendarWeek)
        {
            List<uint> v = request(EAdapterRequest.GetProductionInfo);
            *site = (int)v[0];
            *year = (int)v[1];
            *calendarWeek = (int)v[2];
        }

        public void setProductionInfo(int site, int year, int calendarWeek)
        {
            request(EAdapterRequest.SetProductionInfo, (uint)site, (uint)year, (uint)calendarWeek);
        }

        /// <summary>
        /// dateType selects the date (0 last, 1 next service); the date is the number ddmmyyyy.
        /// </summary>
        public unsafe void getServiceDate(int* dateType, uint* date)
        {
            *date = request(EAdapterRequest.GetServiceDate, (uint)*dateType)[0];
        }

        public void setServiceDate(int dateType, uint date)
        {
            request(EAdapterRequest.SetServiceDate, (uint)dateType, date);
        }

        public int getTitrationHead()
        {
            return value(EAdapterRequest.GetTitrationHead);
        }

        public void getOptions(ModernTimesOptions options)
        {
            List<uint> v = request(EAdapterRequest.GetOptions);
            options.m_availableOptions = (int)v[0];
            options.m_boardInSlot0 = (int)v[1];
            options.m_boardInSlot1 = (int)v[2];
            options.m_boardRevisionInSlot0 = (int)v[3];
            options.m_boardRevisionInSlot1 = (int)v[4];
            options.m_nofCoverUps = (int)v[5];
            options.m_nofPumps = (int)v[6];
            options.m_nofStirrers = (int)v[7];
        }

        public ModernTimesTowerTypeInfo getTowerType(uint towerId)
        {
            List<uint> v = request(EAdapterRequest.GetTowerType, towerId);
            return new ModernTimesTowerTypeInfo { m_bTowerAvailable = v[0] != 0, m_towerType = (int)v[1], m_towerOrientation = (int)v[2] };
        }

        public int getRackPresent()
        {
            return value(EAdapterRequest.GetRackPresent);
        }

        /// <summary>
        /// The uid travels as its characters after type, family and validity.
        /// </summary>
        public ModernTimesRackType getRackType()
        {
            List<uint> v = request(EAdapterRequest.GetRackType);
            string uid = new string(v.GetRange(3, v.Count - 3).ConvertAll(c => (char)c).ToArray());
            return new ModernTimesRackType { m_type = (int)v[0], m_family = (int)v[1], m_valid = (int)v[2], m_uid = uid };
        }

        public ModernTimesRackInfo getRackInfo(uint rackIndex)
        {
            List<uint> v = request(EAdapterRequest.GetRackInfo, rackIndex);
            return new ModernTimesRackInfo
            {
                m_numberOfBeakers = (int)v[0],
                m_numberOfReachableBeakers = (int)v[1],
                m_numberOfRows = (int)v[2],
                m_beakerVolume = v[3],
                m_beakerHeight = v[4],
                m_nNumberOfBeakersForRFID = (int)v[5],
                m_nNumberOfBeakersForBarcode = (int)v[6],
                m_eRackDataStatus = (int)v[7]
            };
        }

        public RackBeakerPosition getReceivedRackPosition(uint stationId)
        {
            List<uint> v = request(EAdapterRequest.GetRackPosition, stationId);
            return new RackBeakerPosition { m_realBeakerPos = (int)v[0], m_realBeakerPosValid = v[1] != 0 };
        }

        public bool getBeakerPresent(uint towerId)
        {
            return value(EAdapterRequest.GetBeakerPresent, towerId) != 0;
        }

        public int getMotorAdjustment(uint motorId)
        {
            return value(EAdapterRequest.GetMotorAdjustment, motorId);
        }

        public int getSensorValueTest(uint sensorId)
        {
            return value(EAdapterRequest.GetSensorValueTest, sensorId);
        }

        public int getSensorValueTest(uint sensorId, int index)
        {
            return value(EAdapterRequest.GetSensorValueTest, sensorId, (uint)index);
        }

        public void setSensorValueTest(uint sensorId, int value)
        {
            request(EAdapterRequest.SetSensorValueTest, sensorId, (uint)value);
        }

        public int getChannelPresent(uint channel)
        {
            return value(EAdapterRequest.GetChannelPresent, channel);
        }

        public int getChannelOneWireType(uint channel)
        {
            return value(EAdapterRequest.GetChannelOneWireType, channel);
        }

        public void setChannelOneWireType(uint channel, uint type, uint dataId)
        {
            request(EAdapterRequest.SetChannelOneWireType, channel, type, dataId);
        }

        public string getChannelOneWireUid(uint channel)
        {
            return text(EAdapterRequest.GetChannelOneWireUid, channel);
        }

        public List<byte> readChannelOneWireData(uint channel, uint address, uint length)
        {
            return bytes(EAdapterRequest.ReadChannelOneWireData, channel, address, length);
        }

        public void writeChannelOneWireData(uint channel, uint address, List<byte> data)
        {
            request(EAdapterRequest.WriteChannelOneWireData, join(new[] { channel, address }, data));
        }

        public string getRfidInventoryDirect(uint reader)
        {
            return text(EAdapterRequest.GetRfidInventory, reader);
        }

        public List<byte> readRfidDirect(uint reader, uint address, uint length)
        {
            return bytes(EAdapterRequest.ReadRfidDirect, reader, address, length);
        }

        public void writeRfidDirect(uint reader, uint address, List<byte> data)
        {
            request(EAdapterRequest.WriteRfidDirect, join(new[] { reader, address }, data));
        }

        public int getRfidRSSI()
        {
            return value(EAdapterRequest.GetRfidRSSI);
        }

        public string getReceivedBarcodeSampleData()
        {
            return text(EAdapterRequest.GetBarcodeSampleData);
        }

        public int readRS232Direct(uint channel)
        {
            return value(EAdapterRequest.ReadRS232Direct, channel);
        }

        public void writeRS232Direct(uint channel, byte data)
        {
            request(EAdapterRequest.WriteRS232Direct, channel, data);
        }

        public ModernTimesFatalError getLastError()
        {
            return fatalError(EAdapterRequest.GetLastError);
        }

        public ModernTimesFatalError getLastStoredError()
        {
            return fatalError(EAdapterRequest.GetLastStoredError);
        }

        private ModernTimesFatalError fatalError(EAdapterRequest op)
        {
            List<uint> v = request(op);
            return new ModernTimesFatalError { m_source = (int)v[0], m_reason = (int)v[1], m_details = (int)v[2] };
        }

        public float getTemperature()
        {
            return value(EAdapterRequest.GetTemperature) / 10f;
        }

        public unsafe void getCurrentHeatingTemperature(float* temperature, float* averageTemperature)
        {
            List<uint> v = request(EAdapterRequest.GetHeatingTemperature);
            *temperature = (int)v[0] / 10f;
            *averageTemperature = (int)v[1] / 10f;
        }

        public unsafe void getHeatingState(int* state)
        {
            *state = value(EAdapterRequest.GetHeatingState);
        }

        public void stopHeating()
        {
            request(EAdapterRequest.StopHeating);
        }

        public int getOvenState()
        {
            return value(EAdapterRequest.GetOvenState);
        }

        public int getOvenTestCommand(uint unitId)
        {
            return value(EAdapterRequest.GetOvenTestCommand, unitId);
        }

        public void stopOven()
        {
            request(EAdapterRequest.StopOven);
        }

        public ModernTimesGasFlow getGasFlow()
        {
            return new ModernTimesGasFlow { flowAverage = value(EAdapterRequest.GetGasFlow) / 10f };
        }

        public void stopAll()
        {
            request(EAdapterRequest.StopAll);
        }

        public void sendLifeSign(uint counter)
        {
            request(EAdapterRequest.SendLifeSign, counter);
        }

        public void reboot()
        {
            request(EAdapterRequest.Reboot);
        }

        #endregion

        #region Firmware and USB

        /// <summary>
        /// Reads the version from the image's file name, which carries it after its prefix, e.g.
        /// drabeBexMainFw_2.43.0.5600.
        /// </summary>
        public FirmwareInformation getFirmwareFileVersion(string fileName)
        {
            Match m = Regex.Match(Path.GetFileName(fileName), @"_(\d+)\.(\d+)");
            if (!m.Success)
            {
                throw new CDeviceAdapterException("eErrorCode_Autosampler_FirmwareFile, " + fileName);
            }
            return new FirmwareInformation { majorVersion = uint.Parse(m.Groups[1].Value), minorVersion = uint.Parse(m.Groups[2].Value) };
        }

        /// <summary>
        /// Transfers the image in chunks and asks the instrument to install it. False when the
        /// file cannot be read; the callers pass false for the second argument, which this
        /// stand-in has no other mode for.
        /// </summary>
        public bool updateFirmware(string fileName, bool option)
        {
            byte[] image;
            try
            {
                image = File.ReadAllBytes(fileName);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                return false;
            }
            for (int offset = 0; offset < image.Length; offset += FIRMWARE_CHUNK)
            {
                int count = Math.Min(FIRMWARE_CHUNK, image.Length - offset);
                request(EAdapterRequest.FirmwareData, join(new[] { (uint)offset }, new ArraySegment<byte>(image, offset, count)));
            }
            request(EAdapterRequest.FirmwareUpdate, (uint)image.Length);
            return true;
        }

        public uint getUpdateState()
        {
            return (uint)value(EAdapterRequest.GetUpdateState);
        }

        public uint getUpdatePercent()
        {
            return (uint)value(EAdapterRequest.GetUpdatePercent);
        }

        /// <summary>
        /// Tests the USB stick that shows up as the given drive letter by writing and reading back
        /// a file: 0 when it works, 1 when it does not, -1 when there is no such removable drive.
        /// </summary>
        public int testUSBPorts(sbyte driveLetter)
        {
            string root = (char)driveLetter + @":\";
            DriveInfo drive = Array.Find(DriveInfo.GetDrives(), d => string.Equals(d.Name, root, StringComparison.OrdinalIgnoreCase));
            if (drive == null || drive.DriveType != DriveType.Removable || !drive.IsReady)
            {
                return -1;
            }
            string probe = Path.Combine(root, "usbtest.tmp");
            try
            {
                File.WriteAllText(probe, root);
                bool same = File.ReadAllText(probe) == root;
                File.Delete(probe);
                return same ? 0 : 1;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return 1;
            }
        }

        #endregion
    }
}
