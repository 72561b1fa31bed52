/*
 * Wraps a System.IO.Ports serial port as the line to a balance. Open builds a fresh port from the
 * stored name, handshake and line settings. Read and WriteAsync move raw bytes, and
 * BellSynchronizeAsync brings a boot monitor in step before higher layers talk to it. The line
 * settings live in fields, so they can be set before Open; while the port is open, each setter
 * also pushes all three onto the port. Close leaves the port object in place, so the next Open
 * disposes it and builds a new one.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Sics
{
    /// <summary>
    /// A serial port as the line to a balance. Line settings set while the port is open apply at
    /// once.
    /// </summary>
    public class ComPortInterface : ISerialInterface
    {
        /// <summary>
        /// Sent, and then looked for in the answer, by BellSynchronizeAsync.
        /// </summary>
        private const byte Bell = 0x07;
        private readonly Handshake _handshake;
        private SerialPort _port;
        /// <summary>
        /// Defaults used by Open unless changed: 9600 baud, 8 data bits and no parity, always with
        /// one stop bit.
        /// </summary>
        private int _baudrate = 9600;
        private int _dataBits = 8;
        private Parity _parity = Parity.None;

        public ComPortInterface(string portName, Handshake handshake)
        {
            Name = portName;
            _handshake = handshake;
        }

        public string Name { get; }

        public bool IsOpen => _port?.IsOpen ?? false;

        public int Baudrate
        {
            get { return _baudrate; }
            set { _baudrate = value; ApplyLineSettings(); }
        }

        public int DataBits
        {
            get { return _dataBits; }
            set { _dataBits = value; ApplyLineSettings(); }
        }

        public Parity Parity
        {
            get { return _parity; }
            set { _parity = value; ApplyLineSettings(); }
        }

        public Task Open()
        {
            _port?.Dispose();
            // The 200 ms read timeout lets Read loop back and check whether the port was closed;
            // the write timeout is 5 seconds.
            _port = new SerialPort(Name, _baudrate, _parity, _dataBits, StopBits.One)
            {
                Handshake = _handshake,
                ReadTimeout = 200,
                WriteTimeout = 5000
            };
            _port.Open();
            return Task.FromResult(0);
        }

        public Task Close()
        {
            _port?.Close();
            return Task.FromResult(0);
        }

        /// <summary>
        /// Blocks until bytes come in; returns 0 once the port is closed.
        /// </summary>
        public int Read(byte[] buffer)
        {
            while (true)
            {
                // Copied to a local so that a concurrent Open or Dispose replacing _port does not
                // change the port used in this pass.
                var port = _port;
                if (port == null || !port.IsOpen)
                {
                    return 0;
                }

                // A timeout only means no byte came within 200 ms, so the loop tries again; port
                // errors end reading with 0, just like a closed port.
                try
                {
                    return port.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                }
                catch (Exception e) when (e is IOException || e is InvalidOperationException || e is ObjectDisposedException)
                {
                    return 0;
                }
            }
        }

        public Task WriteAsync(byte[] buffer, object options = null)
        {
            if (!IsOpen)
            {
                throw new ConnectorException("The port " + Name + " is not open.");
            }

            _port.Write(buffer, 0, buffer.Length);
            return Task.FromResult(0);
        }

        /// <summary>
        /// Brings a boot monitor in step with the line: sends the bell character until the
        /// device sends it back.
        /// </summary>
        /// <exception cref="TimeoutException">The device did not answer ten bells.</exception>
        public async Task BellSynchronizeAsync(CancellationToken cancellationToken)
        {
            var answer = new byte[64];
            for (int attempt = 0; attempt < 10; attempt++)
            {
                await WriteAsync(new[] { Bell }).ConfigureAwait(false);
                await Task.Delay(100, cancellationToken).ConfigureAwait(false);
                // Everything received during the 100 ms wait is read in chunks of at most 64 bytes
                // until a bell shows up; DiscardInBuffer then drops whatever came after it.
                while (_port.BytesToRead > 0)
                {
                    int count = _port.Read(answer, 0, Math.Min(answer.Length, _port.BytesToRead));
                    if (Array.IndexOf(answer, Bell, 0, count) >= 0)
                    {
                        _port.DiscardInBuffer();
                        return;
                    }
                }
            }

            throw new TimeoutException("The device on " + Name + " did not answer the bell.");
        }

        public void Dispose()
        {
            _port?.Dispose();
        }

        private void ApplyLineSettings()
        {
            if (IsOpen)
            {
                _port.BaudRate = _baudrate;
                _port.DataBits = _dataBits;
                _port.Parity = _parity;
            }
        }
    }
}
