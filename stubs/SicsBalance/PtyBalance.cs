// Stands in for a SICS balance on a serial port: it opens a pseudo-terminal pair (openpty of the C
// library), puts the terminal side in raw mode and serves the master side. Programs open the port
// by its SlaveName (e.g. /dev/pts/3) as they would open /dev/ttyS0.
namespace SicsBalance
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;

    public sealed class PtyBalance : IDisposable
    {
        private const short PollIn = 1;
        private readonly int _master;
        private readonly int _slave;
        private readonly Thread _reader;
        private volatile bool _stopped;

        public PtyBalance(Balance balance)
        {
            Balance = balance;
            var name = new StringBuilder(256);
            if (openpty(out _master, out _slave, name, IntPtr.Zero, IntPtr.Zero) != 0)
            {
                throw new InvalidOperationException("openpty failed: " + Marshal.GetLastWin32Error());
            }

            // An opaque termios buffer, large enough for every platform's struct.
            var termios = new byte[256];
            if (tcgetattr(_slave, termios) == 0)
            {
                cfmakeraw(termios);
                tcsetattr(_slave, 0, termios);
            }

            SlaveName = name.ToString();
            _reader = new Thread(Read) { IsBackground = true, Name = "SICS balance pty" };
            _reader.Start();
        }

        public Balance Balance { get; }

        public string SlaveName { get; }

        public void Dispose()
        {
            _stopped = true;
            _reader.Join(1000);
            close(_master);
            close(_slave);
        }

        private void Read()
        {
            var session = new Session(Balance, Write);
            var buffer = new byte[4096];
            var poll = new[] { new PollFd { Fd = _master, Events = PollIn } };
            while (!_stopped)
            {
                poll[0].Revents = 0;
                if (Poll(poll, 1, 100) <= 0 || (poll[0].Revents & PollIn) == 0)
                {
                    continue;
                }

                int count = (int)read(_master, buffer, (IntPtr)buffer.Length);
                if (count > 0)
                {
                    session.Receive(buffer, count);
                }
            }
        }

        private void Write(byte[] bytes)
        {
            write(_master, bytes, (IntPtr)bytes.Length);
        }

        private static int Poll(PollFd[] fds, int count, int timeout)
        {
            return poll(fds, (UIntPtr)count, timeout);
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
