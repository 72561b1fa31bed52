// Stands in for the line of a SICS balance: reads command lines (CR LF) from a byte stream and
// writes the balance's answer lines back; a bell character is answered with a bell by the boot
// monitor. While the balance streams samples, a thread sends its frames every 20 ms; the load steps of an adjustment
// that waits for the operator's weights follow its answer as the operator loads them.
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
                    Send(_balance.Answer(_line.ToString().TrimEnd('\r')), "\r\n");
                    Send(_balance.LoadSteps(), "\r\n");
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
