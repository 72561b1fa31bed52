// Stands in for the USB serial line of a LARS instrument: a pseudo-terminal pair (openpty of the C library) with its
// terminal side in raw mode. The instrument reads the request lines from the master side and writes its answer lines
// back; programs open the port by its SlaveName (e.g. /dev/pts/3) as they would open /dev/ttyACM0.
namespace LarsInstrument
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Opens a pseudo-terminal pair and sets its slave side to raw mode, then a background thread
    /// polls the master side with a 100 ms timeout. It collects the characters up to each newline,
    /// strips a trailing carriage return, passes the line to Instrument.Answer and writes the
    /// answer back with a newline. Dispose stops the loop, waits up to one second and closes both
    /// descriptors.
    /// </summary>
    public sealed class PtyInstrument : IDisposable
    {
        private const short PollIn = 1;
        private readonly int _master;
        private readonly int _slave;
        private readonly Thread _server;
        private volatile bool _stopped;

        public PtyInstrument(Instrument instrument)
        {
            Instrument = instrument;
            var name = new StringBuilder(256);
            if (openpty(out _master, out _slave, name, IntPtr.Zero, IntPtr.Zero) != 0)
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
            _server = new Thread(Serve) { IsBackground = true, Name = "LARS instrument pty" };
            _server.Start();
        }

        public Instrument Instrument { get; }

        public string SlaveName { get; }

        public void Dispose()
        {
            _stopped = true;
            _server.Join(1000);
            close(_master);
            close(_slave);
        }

        private void Serve()
        {
            var line = new StringBuilder();
            var buffer = new byte[1024];
            var waiting = new[] { new PollFd { Fd = _master, Events = PollIn } };
            while (!_stopped)
            {
                // Waits at most 100 ms for a request, so that a disposed line stops serving.
                waiting[0].Revents = 0;
                if (poll(waiting, (UIntPtr)1, 100) <= 0 || (waiting[0].Revents & PollIn) == 0)
                {
                    continue;
                }

                int count = (int)read(_master, buffer, (IntPtr)buffer.Length);
                foreach (char c in Encoding.UTF8.GetString(buffer, 0, Math.Max(count, 0)))
                {
                    if (c != '\n')
                    {
                        line.Append(c);
                        continue;
                    }

                    byte[] answer = Encoding.UTF8.GetBytes(Instrument.Answer(line.ToString().TrimEnd('\r')) + "\n");
                    line.Clear();
                    write(_master, answer, (IntPtr)answer.Length);
                }
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int Fd;
            public short Events;
            public short Revents;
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
        private static extern int poll([In, Out] PollFd[] fds, UIntPtr count, int timeout);

        [DllImport("libc")]
        private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc")]
        private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc")]
        private static extern int close(int fd);
    }
}
