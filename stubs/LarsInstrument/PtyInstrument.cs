// Stands in for the USB serial line of a LARS instrument: a pseudo-terminal pair (openpty of the C library) with its
// terminal side in raw mode. The instrument reads the request lines from the master side and writes its answer lines
// back; programs open the port by its SlaveName (e.g. /dev/pts/3) as they would open /dev/ttyACM0.
namespace LarsInstrument
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using Microsoft.Win32.SafeHandles;

    public sealed class PtyInstrument : IDisposable
    {
        private readonly int _slave;
        private readonly FileStream _master;
        private readonly Thread _server;

        public PtyInstrument(Instrument instrument)
        {
            Instrument = instrument;
            int master;
            var name = new StringBuilder(256);
            if (openpty(out master, out _slave, name, IntPtr.Zero, IntPtr.Zero) != 0)
            {
                throw new InvalidOperationException("openpty failed: " + Marshal.GetLastWin32Error());
            }

            var termios = new byte[256];
            if (tcgetattr(_slave, termios) == 0)
            {
                cfmakeraw(termios);
                tcsetattr(_slave, 0, termios);
            }

            SlaveName = name.ToString();
            _master = new FileStream(new SafeFileHandle((IntPtr)master, true), FileAccess.ReadWrite, 1);
            _server = new Thread(Serve) { IsBackground = true, Name = "LARS instrument pty" };
            _server.Start();
        }

        public Instrument Instrument { get; }

        public string SlaveName { get; }

        /// <summary>
        /// Closing the terminal side ends the master's reads once no program holds the port.
        /// </summary>
        public void Dispose()
        {
            close(_slave);
            _server.Join(1000);
            _master.Dispose();
        }

        private void Serve()
        {
            var line = new StringBuilder();
            var buffer = new byte[1024];
            try
            {
                int count;
                while ((count = _master.Read(buffer, 0, buffer.Length)) > 0)
                {
                    foreach (char c in Encoding.UTF8.GetString(buffer, 0, count))
                    {
                        if (c != '\n')
                        {
                            line.Append(c);
                            continue;
                        }

                        byte[] answer = Encoding.UTF8.GetBytes(Instrument.Answer(line.ToString().TrimEnd('\r')) + "\n");
                        line.Clear();
                        _master.Write(answer, 0, answer.Length);
                        _master.Flush();
                    }
                }
            }
            catch (Exception)
            {
                // The line was closed.
            }
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int openpty(out int master, out int slave, StringBuilder name, IntPtr termios, IntPtr winsize);

        [DllImport("libc")]
        private static extern int tcgetattr(int fd, byte[] termios);

        [DllImport("libc")]
        private static extern int tcsetattr(int fd, int optionalActions, byte[] termios);

        [DllImport("libc")]
        private static extern void cfmakeraw(byte[] termios);

        [DllImport("libc")]
        private static extern int close(int fd);
    }
}
