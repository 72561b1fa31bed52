// Stand-in for the sample changer instrument (the device the DeviceAdapter talks to). It listens
// on a TCP port of this machine, the external simulation link of CDeviceAdapter, reads the
// adapter's frames and answers them from what it was sent: commands are acknowledged with their
// parameters (a switched channel with its new state) and moves reported as reached; requests
// are answered from registers that the adapter's Set requests (or a test) fill; RFID and
// 1-wire memories keep what is written; the RS232 channels loop back. A test may make it
// reject the next command of an id or send any message (a notification, a fatal error) on its
// own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DeviceAdapter;

namespace SampleChanger
{
    public class SampleChangerInstrument : IDisposable
    {
        /// <summary>
        /// Number of answer words of the registers that answer with more than one value; text
        /// registers answer with as many words as they hold, every other register with one.
        /// </summary>
        private static readonly Dictionary<string, int> answerSize = new Dictionary<string, int>
        {
            { "Options", 8 }, { "RackInfo", 8 }, { "RackType", 3 }, { "TowerType", 3 }, { "SoftwareVersion", 4 },
            { "HWRevision", 2 }, { "DeviceType", 3 }, { "ProductionInfo", 3 }, { "LastError", 3 },
            { "LastStoredError", 3 }, { "HeatingTemperature", 2 }, { "RackPosition", 2 }, { "LiftPosition", 2 },
            { "InstrumentType", 0 }, { "SerialNumber", 0 }, { "UniqueDeviceId", 0 }, { "ChannelOneWireUid", 0 },
            { "RfidInventory", 0 }, { "BarcodeSampleData", 0 }
        };

        /// <summary>
        /// Leading key words of the Set requests that are stored per key (sensor, date type,
        /// channel); the other Set requests store all their words under the register alone.
        /// </summary>
        private static readonly Dictionary<string, int> setKeySize = new Dictionary<string, int>
        {
            { "SensorValueTest", 1 }, { "ServiceDate", 1 }, { "ChannelOneWireType", 1 }
        };

        /// <summary>
        /// Time the instrument takes before it answers; the library sends a command before it
        /// starts to wait for the answer.
        /// </summary>
        private const int REPLY_DELAY_MS = 20;

        /// <summary>
        /// Time the mechanics take from the acknowledge of a reset or move until it is reported
        /// done: the program reads the acknowledge in that time, even on a loaded machine, and
        /// waits at least 10 s for the report.
        /// </summary>
        private const int MECHANICS_DELAY_MS = 500;

        private readonly TcpListener listener;
        private readonly object sync = new object();
        private readonly Dictionary<string, uint[]> registers = new Dictionary<string, uint[]>();
        private readonly Dictionary<string, List<byte>> memories = new Dictionary<string, List<byte>>();
        private readonly Dictionary<uint, Queue<byte>> loopbacks = new Dictionary<uint, Queue<byte>>();
        private readonly Dictionary<uint, uint> rejections = new Dictionary<uint, uint>();
        private readonly Dictionary<uint, uint> motorPositions = new Dictionary<uint, uint>();
        private readonly List<byte> firmwareImage = new List<byte>();
        private Stream client;

        public SampleChangerInstrument()
        {
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(serve) { IsBackground = true, Name = "SampleChangerInstrument" }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }


        /// <summary>
        /// Stores the words a register answers with, e.g. "SoftwareVersion" or "SensorValueTest"
        /// under the sensor id as key.
        /// </summary>
        public void Store(string register, uint[] key, params uint[] values)
        {
            lock (sync)
            {
                registers[register + ":" + string.Join(",", key)] = values;
            }
        }

        /// <summary>
        /// The words a register holds now, as a Get request would answer them.
        /// </summary>
        public uint[] Read(string register, params uint[] key)
        {
            return read(register, key);
        }

        private uint[] read(string register, params uint[] key)
        {
            lock (sync)
            {
                uint[] values;
                int size;
                if (registers.TryGetValue(register + ":" + string.Join(",", key), out values))
                {
                    return values;
                }
                return new uint[answerSize.TryGetValue(register, out size) ? size : 1];
            }
        }

        /// <summary>
        /// The next command or request with this id is rejected with the reason.
        /// </summary>
        public void Reject(uint id, EModernTimes_CmdResult reason)
        {
            lock (sync)
            {
                rejections[id] = (uint)reason;
            }
        }

        /// <summary>
        /// Sends a message of the instrument's own, once the adapter is connected.
        /// </summary>
        public void Send(EModernTimes_MsgIdCode id, params uint[] parameters)
        {
            awaitAdapter();
            reply((uint)id, parameters);
        }

        /// <summary>
        /// Closes the link to the adapter, as a pulled cable would.
        /// </summary>
        public void Disconnect()
        {
            awaitAdapter();
            close();
        }

        public void Dispose()
        {
            listener.Stop();
            close();
        }

        private void close()
        {
            Stream current;
            lock (sync)
            {
                current = client;
                client = null;
            }
            if (current != null)
            {
                current.Dispose();
            }
        }

        private void awaitAdapter()
        {
            lock (sync)
            {
                if (client == null)
                {
                    Monitor.Wait(sync, 5000);
                }
            }
        }

        private void serve()
        {
            while (true)
            {
                TcpClient accepted;
                try
                {
                    accepted = listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                try
                {
                    // A client closed before it is served throws here as well.
                    accepted.NoDelay = true;
                    Stream stream = accepted.GetStream();
                    lock (sync)
                    {
                        client = stream;
                        Monitor.PulseAll(sync);
                    }
                    ModernTimesMessage message;
                    while ((message = decode(stream)) != null)
                    {
                        handle(message.cmd, message.paramsList.ToArray());
                    }
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException || e is InvalidOperationException)
                {
                }
                accepted.Close();
            }
        }

        private static ModernTimesMessage decode(Stream stream)
        {
            while (true)
            {
                try
                {
                    return ModernTimesFrame.decode(stream);
                }
                catch (InvalidDataException)
                {
                }
            }
        }

        private void reply(uint id, params uint[] parameters)
        {
            Stream current;
            lock (sync)
            {
                current = client;
            }
            if (current == null)
            {
                return;
            }
            byte[] frame = ModernTimesFrame.encode(id, parameters);
            try
            {
                lock (current)
                {
                    current.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
        }

        private void handle(uint id, uint[] p)
        {
            Thread.Sleep(REPLY_DELAY_MS);
            uint reason;
            lock (sync)
            {
                if (rejections.TryGetValue(id, out reason))
                {
                    rejections.Remove(id);
                }
                else
                {
                    reason = 0;
                }
            }
            if (reason != 0)
            {
                reply((uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdCmdRejection, id, reason);
            }
            else if (Enum.IsDefined(typeof(EAdapterRequest), (int)id))
            {
                answer((EAdapterRequest)id, p);
            }
            else
            {
                execute((EModernTimes_MsgIdCode)id, p);
            }
        }

        /// <summary>
        /// Commands: the acknowledge echoes the parameters; moves are then reported as reached.
        /// </summary>
        private void execute(EModernTimes_MsgIdCode id, uint[] p)
        {
            switch (id)
            {
                case EModernTimes_MsgIdCode.eModernTimes_MsgIdGetAbsPosition:
                    reply((uint)id, p[0], motorPosition(p[0]));
                    return;
                case EModernTimes_MsgIdCode.eModernTimes_MsgIdGetLiftPosition:
                    reply((uint)id, new[] { p[0] }.Concat(read("LiftPosition", p[0]).Take(2)).ToArray());
                    return;
                case EModernTimes_MsgIdCode.eModernTimes_MsgIdSetChannelState:
                    // A switched channel answers with its new state: 2 on, 1 off.
                    reply((uint)id, p[0], p[1] != 0 ? 2u : 1u);
                    return;
                case EModernTimes_MsgIdCode.eModernTimes_MsgIdSaveMotorAdjustment:
                    Store("MotorAdjustment", new[] { p[0] }, p[1]);
                    break;
                case EModernTimes_MsgIdCode.eModernTimes_MsgIdSetRackType:
                    Store("RackType", new uint[0], p[0], 0, 0);
                    break;
                case EModernTimes_MsgIdCode.eModernTimes_MsgIdSetTowerType:
                    Store("TowerType", new[] { p[0] }, p[1] != 0 ? 1u : 0u, p[1], p[2]);
                    break;
            }
            reply((uint)id, p);
            switch (id)
            {
                case EModernTimes_MsgIdCode.eModernTimes_MsgIdInitDevice:
                    report(EModernTimes_MsgIdCode.eModernTimes_MsgIdReady);
                    break;
                case EModernTimes_MsgIdCode.eModernTimes_MsgIdGotoAbsPosition:
                    lock (sync)
                    {
                        motorPositions[p[0]] = p[1];
                    }
                    report(EModernTimes_MsgIdCode.eModernTimes_MsgIdAbsPositionReached, p);
                    break;
                case EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveLiftToPosition:
                    Store("LiftPosition", new[] { p[0] }, p[1], p[2]);
                    report(EModernTimes_MsgIdCode.eModernTimes_MsgIdLiftPositionReached, p);
                    break;
                case EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveArmToPosition:
                    report(EModernTimes_MsgIdCode.eModernTimes_MsgIdArmPositionReached, p);
                    break;
                case EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveRackToPosition:
                    Store("RackPosition", new[] { p[0] }, p[1], 1);
                    report(EModernTimes_MsgIdCode.eModernTimes_MsgIdRackPositionReached, p[0], p[1]);
                    break;
                case EModernTimes_MsgIdCode.eModernTimes_MsgIdMoveRackToRelPosition:
                    uint from = read("RackPosition", p[0])[0];
                    uint to = p[2] == (uint)EModernTimes_Direction.eModernTimes_Backward || p[2] == (uint)EModernTimes_Direction.eModernTimes_BackwardDirect ? from - p[1] : from + p[1];
                    Store("RackPosition", new[] { p[0] }, to, 1);
                    report(EModernTimes_MsgIdCode.eModernTimes_MsgIdRackPositionReached, p[0], to);
                    break;
            }
        }

        private void report(EModernTimes_MsgIdCode id, params uint[] parameters)
        {
            Thread.Sleep(MECHANICS_DELAY_MS);
            reply((uint)id, parameters);
        }

        /// <summary>
        /// Where a motor stands: where a test stopped it ("AbsPosition" under the motor id, e.g. a
        /// lift resting on a beaker), else the last position it was sent to.
        /// </summary>
        private uint motorPosition(uint motorId)
        {
            lock (sync)
            {
                uint[] stopped;
                uint position;
                if (registers.TryGetValue("AbsPosition:" + motorId, out stopped))
                {
                    return stopped[0];
                }
                return motorPositions.TryGetValue(motorId, out position) ? position : 0;
            }
        }

        /// <summary>
        /// Requests of the adapter: a Get answers its register, a Set fills it; the memories, the
        /// loopback and the firmware transfer keep their own data.
        /// </summary>
        private void answer(EAdapterRequest op, uint[] p)
        {
            uint id = (uint)op;
            string name = op.ToString();
            switch (op)
            {
                case EAdapterRequest.ReadRfidDirect:
                case EAdapterRequest.ReadChannelOneWireData:
                    List<byte> memory = this.memory(op == EAdapterRequest.ReadRfidDirect ? "Rfid" : "OneWire", p[0]);
                    lock (sync)
                    {
                        reply(id, Enumerable.Range((int)p[1], (int)p[2]).Select(a => a < memory.Count ? (uint)memory[a] : 0u).ToArray());
                    }
                    return;
                case EAdapterRequest.WriteRfidDirect:
                case EAdapterRequest.WriteChannelOneWireData:
                    memory = this.memory(op == EAdapterRequest.WriteRfidDirect ? "Rfid" : "OneWire", p[0]);
                    lock (sync)
                    {
                        for (int i = 2; i < p.Length; i++)
                        {
                            int address = (int)p[1] + i - 2;
                            while (memory.Count <= address)
                            {
                                memory.Add(0);
                            }
                            memory[address] = (byte)p[i];
                        }
                    }
                    break;
                case EAdapterRequest.WriteRS232Direct:
                    loopback(p[0]).Enqueue((byte)p[1]);
                    break;
                case EAdapterRequest.ReadRS232Direct:
                    Queue<byte> line = loopback(p[0]);
                    if (line.Count == 0)
                    {
                        reply((uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdCmdRejection, id, (uint)EModernTimes_CmdResult.eModerntimes_CmdRejectionNoDataAvailable);
                        return;
                    }
                    reply(id, line.Dequeue());
                    return;
                case EAdapterRequest.SetDeviceType:
                    Store("DeviceType", new uint[0], p[0], 0, p[1]);
                    break;
                case EAdapterRequest.FirmwareData:
                    lock (sync)
                    {
                        if (p[0] == 0)
                        {
                            firmwareImage.Clear();
                        }
                        firmwareImage.AddRange(p.Skip(1).Select(b => (byte)b));
                    }
                    break;
                case EAdapterRequest.FirmwareUpdate:
                    int received;
                    lock (sync)
                    {
                        received = firmwareImage.Count;
                    }
                    if (p[0] != received)
                    {
                        reply((uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdCmdRejection, id, (uint)EModernTimes_CmdResult.eModernTimes_CmdRejectionInvalidFwImage);
                        return;
                    }
                    Store("UpdatePercent", new uint[0], 100);
                    break;
                case EAdapterRequest.ReadBarcodeSampleData:
                    uint result = (uint)(read("BarcodeSampleData").Length > 0 ? EModernTimes_SampleReaderResult.eModernTimesSampleReader_Success : EModernTimes_SampleReaderResult.eModernTimesSampleReader_NoData);
                    reply((uint)EModernTimes_MsgIdCode.eModernTimes_MsgIdReadSampleDataDone, 0, result, (uint)read("BarcodeSampleData").Length);
                    return;
                default:
                    if (name.StartsWith("Get"))
                    {
                        reply(id, read(name.Substring(3), p));
                        return;
                    }
                    if (name.StartsWith("Set"))
                    {
                        int keys;
                        string register = name.Substring(3);
                        setKeySize.TryGetValue(register, out keys);
                        Store(register, p.Take(keys).ToArray(), p.Skip(keys).ToArray());
                    }
                    break;
            }
            reply(id);
        }

        private List<byte> memory(string kind, uint unit)
        {
            lock (sync)
            {
                List<byte> memory;
                if (!memories.TryGetValue(kind + unit, out memory))
                {
                    memories[kind + unit] = memory = new List<byte>();
                }
                return memory;
            }
        }

        private Queue<byte> loopback(uint channel)
        {
            lock (sync)
            {
                Queue<byte> line;
                if (!loopbacks.TryGetValue(channel, out line))
                {
                    loopbacks[channel] = line = new Queue<byte>();
                }
                return line;
            }
        }
    }
}
