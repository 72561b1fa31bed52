// Stands in for the line of a SICS balance: reads command lines (CR LF) from a byte stream and
// writes the balance's answer lines back; a bell character is answered with a bell by the boot
// monitor. While the balance streams samples, a thread sends its frames every 20 ms; while an adjustment waits for the
// operator's weights, a thread sends its load steps as the operator loads them, and the line goes on answering.
namespace SicsBalance
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading;

    public class Session
    {
        private static readonly Encoding LineEncoding = Encoding.GetEncoding("iso-8859-1");
        private readonly Balance _balance;
        private readonly Action<byte[]> _write;
        private readonly StringBuilder _line = new StringBuilder();
        private readonly object _writing = new object();
        private Thread _streamer;
        private Thread _stepper;

        public Session(Balance balance, Action<byte[]> write)
        {
            _balance = balance;
            _write = write;
        }

        public void Receive(byte[] buffer, int count)
        {
            foreach (char c in LineEncoding.GetString(buffer, 0, count))
            {
                if (c == '\a')
                {
                    Send(_balance.Answer("\a"), string.Empty);
                }
                else if (c == '\n')
                {
                    lock (_writing)
                    {
                        Send(_balance.Answer(_line.ToString().TrimEnd('\r')), "\r\n");
                        var steps = _stepper == null ? _balance.LoadSteps() : null;
                        if (steps != null)
                        {
                            Send(steps, "\r\n");
                            _stepper = new Thread(Step) { IsBackground = true, Name = "SICS balance load steps" };
                            _stepper.Start();
                        }
                    }

                    _line.Clear();
                    if (_balance.StreamChannels != 0 && (_streamer == null || !_streamer.IsAlive))
                    {
                        _streamer = new Thread(Stream) { IsBackground = true, Name = "SICS balance samples" };
                        _streamer.Start();
                    }
                }
                else
                {
                    _line.Append(c);
                }
            }
        }

        private void Stream()
        {
            try
            {
                while (_balance.StreamChannels != 0)
                {
                    Write(_balance.Frame());
                    Thread.Sleep(20);
                }
            }
            catch (Exception)
            {
                // The line was closed.
            }
        }

        /// <summary>
        /// Sends the load steps as they fall due (looked at every 20 ms) until no adjustment waits; each is taken and sent
        /// as one with respect to the answers, so none follows the answer to the command that ended its adjustment.
        /// </summary>
        private void Step()
        {
            try
            {
                while (true)
                {
                    Thread.Sleep(20);
                    lock (_writing)
                    {
                        var lines = _balance.LoadSteps();
                        if (lines == null)
                        {
                            _stepper = null;
                            return;
                        }

                        Send(lines, "\r\n");
                    }
                }
            }
            catch (Exception)
            {
                // The line was closed.
            }
        }

        private void Write(byte[] bytes)
        {
            lock (_writing)
            {
                _write(bytes);
            }
        }

        private void Send(IEnumerable<string> lines, string lineEnd)
        {
            foreach (string line in lines)
            {
                Write(LineEncoding.GetBytes(line + lineEnd));
            }
        }
    }
}
