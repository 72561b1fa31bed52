/*
 * Runs SICS commands over a serial interface one at a time. RunAsync takes the semaphore, makes
 * its execution current, writes the line and waits on the execution's completion source. Meanwhile
 * a background reader thread splits the incoming bytes into lines, and Dispatch hands each line to
 * the current command. Connect must run first, because it opens the interface and starts the
 * reader. Disconnect, Dispose and a failed read each end the running execution with an error.
 * _lock guards the pending lines, the partial line, the raw listeners, _current and _reader, which
 * both threads share.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Sics
{
    /// <summary>
    /// Speaks SICS over a serial interface: writes each command as one line ending in CR LF, reads
    /// the answer lines on its own thread and hands each to the running command. One command has
    /// the line at a time. Lines that come in while no command runs wait for the next one.
    /// </summary>
    public class SicsProcessor : ISicsProcessor, IDisposable
    {
        /// <summary>
        /// How the balance is reached. The mode chooses the probe that <see cref="Connect"/> sends:
        /// "I0" (the full command list) in SicsSics mode, none to a boot monitor, "I1" otherwise.
        /// </summary>
        public enum Mode
        {
            Normal,
            A,
            Quad,
            SicsEco,
            SicsSics,
            SicsLegacy,
            LegacyMultiPortTextBased,
            BootMonitor
        }

        /// <summary>
        /// Dispatch drops the oldest queued line beyond this count, so a 65th unclaimed line pushes
        /// out the first.
        /// </summary>
        private const int MaxPendingLines = 64;
        private static readonly ILogger Logger = new Logger();
        /// <summary>
        /// Latin-1 maps every byte to exactly one char, so every received byte decodes to one char
        /// and lines split on the '\n' byte.
        /// </summary>
        private static readonly Encoding LineEncoding = Encoding.GetEncoding("iso-8859-1");

        private readonly Mode _mode;
        /// <summary>
        /// Lets one command run at a time; RunAsync holds it from before the write until the
        /// execution ends.
        /// </summary>
        private readonly SemaphoreSlim _line = new SemaphoreSlim(1, 1);
        private readonly object _lock = new object();
        /// <summary>
        /// Holds the non-empty lines that arrive while no execution is open; the next RunAsync
        /// takes them all.
        /// </summary>
        private readonly Queue<string> _pendingLines = new Queue<string>();
        /// <summary>
        /// Keeps a partial line between reads, because a read can end in the middle of a line.
        /// </summary>
        private readonly StringBuilder _receivedLine = new StringBuilder();
        private readonly List<Action<byte[]>> _rawListeners = new List<Action<byte[]>>();
        /// <summary>
        /// The execution that receives answers. RunAsync sets it under _lock and clears it in its
        /// finally block.
        /// </summary>
        private Execution _current;
        /// <summary>
        /// Non-null while a reader thread runs; ReadLoop resets it on exit, so a later Connect
        /// starts a new reader.
        /// </summary>
        private Thread _reader;
        /// <summary>
        /// Volatile because the reader thread clears it after a failed read while callers check it.
        /// </summary>
        private volatile bool _connected;
        private bool _disposed;

        public SicsProcessor(ISerialInterface serialInterface, Mode mode)
        {
            SerialInterface = serialInterface ?? throw new ArgumentNullException(nameof(serialInterface));
            _mode = mode;
        }

        /// <summary>
        /// Raised on the reader thread when the interface breaks or the other side closes it.
        /// </summary>
        public event EventHandler ConnectionLost;

        public ISerialInterface SerialInterface { get; }

        public int ConnectTimeoutMs { get; set; } = 5000;

        public bool IsConnected => _connected;

        /// <summary>
        /// Opens the interface when it is closed, starts reading and, except for a boot monitor,
        /// sends the mode's probe.
        /// </summary>
        /// <exception cref="SyntaxErrorException">The balance does not know the probe.</exception>
        /// <exception cref="TimeoutException">Nothing answered within <see cref="ConnectTimeoutMs"/>.</exception>
        public async Task Connect(CancellationToken cancellationToken)
        {
            ThrowIfDisposed();
            if (!SerialInterface.IsOpen)
            {
                await SerialInterface.Open().ConfigureAwait(false);
            }

            lock (_lock)
            {
                // Drops the pending lines and the partial line left from before this connect, so
                // the probe does not receive them.
                _pendingLines.Clear();
                _receivedLine.Clear();
                _connected = true;
                if (_reader == null)
                {
                    // A background thread does not keep the process alive. It leaves its loop when
                    // a read fails or returns nothing, or after disposal.
                    _reader = new Thread(ReadLoop) { IsBackground = true, Name = "SICS reader " + SerialInterface.Name };
                    _reader.Start();
                }
            }

            if (_mode == Mode.BootMonitor)
            {
                return;
            }

            // The probe waits for ConnectTimeoutMs instead of the command default; when no answer
            // comes, WaitAsync throws TimeoutException.
            var probe = new StatusCommand(this, _mode == Mode.SicsSics ? "I0" : "I1") { TimeoutMs = ConnectTimeoutMs };
            await probe.ExecuteAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Stops taking commands; the interface is closed too when asked.
        /// </summary>
        public async Task Disconnect(CancellationToken cancellationToken, bool closeInterface)
        {
            // Cleared first, so a RunAsync still waiting for the semaphore throws when its check
            // runs instead of writing.
            _connected = false;
            // Ends the running command, if any, with this exception; the interface stays open when
            // closeInterface is false.
            Fail(new ConnectorException("The connection to the balance was closed."));
            if (closeInterface && SerialInterface.IsOpen)
            {
                await SerialInterface.Close().ConfigureAwait(false);
            }
        }

        public Task ExecuteAsync(SicsCommand command, ExecutionOptions options, CancellationToken cancellationToken)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Null options are replaced by default ExecutionOptions.
            return RunAsync(command, options ?? new ExecutionOptions(), cancellationToken);
        }

        /// <summary>
        /// Sends the set's unlock command: "XP0000" for the XP sets (Xp, Service, XP3100), "XM0000"
        /// for the others, with the set's code 4712 + its number (Xp 4712 ... Extended 4717).
        /// </summary>
        public Task UnlockCommandSet(CancellationToken cancellationToken, CommandSet commandSet)
        {
            bool xp = commandSet == CommandSet.Xp || commandSet == CommandSet.Service || commandSet == CommandSet.XP3100;
            // The argument is the set's number plus 4712, e.g. a set whose value is 3 sends 4715.
            return new StatusCommand(this, xp ? "XP0000" : "XM0000").AddArgument(4712 + (int)commandSet).ExecuteAsync(cancellationToken);
        }

        /// <summary>
        /// Writes the line inside the running command; a command that has ended (e.g. on a "C" answer, the balance
        /// waiting for the operator) is run again with the line, its answers going to it as before.
        /// </summary>
        public Task SendEmbeddedLineAsync(SicsCommand command, string line)
        {
            lock (_lock)
            {
                // Starts a new run when this command is not the current one or its execution has
                // already finished. That run takes the semaphore like any command and writes the
                // given line in place of the command line.
                if (_current == null || _current.Command != command || _current.Done.Task.IsCompleted)
                {
                    return RunAsync(command, new ExecutionOptions(), CancellationToken.None, line);
                }
            }

            // Otherwise the line is written directly. No semaphore is taken, because the running
            // command already holds it, and answers keep going to that execution.
            return WriteLineAsync(line);
        }

        /// <summary>
        /// Hands every byte that comes in to the listener instead of reading lines, e.g. while the
        /// balance streams binary samples.
        /// </summary>
        public void AttachRawListener(Action<byte[]> listener)
        {
            lock (_lock)
            {
                // From the next read on, Receive hands bytes only to the listeners and builds no
                // lines; a listener added twice gets each chunk twice.
                _rawListeners.Add(listener);
            }
        }

        public void DetachRawListener(Action<byte[]> listener)
        {
            lock (_lock)
            {
                _rawListeners.Remove(listener);
                // Drops any partial line left from before raw mode, so it does not prefix the
                // first line read afterwards.
                _receivedLine.Clear();
            }
        }

        /// <summary>
        /// Writes a line without waiting for an answer.
        /// </summary>
        public Task WriteLineAsync(string line)
        {
            if (!_connected)
            {
                throw new ConnectorException("The balance is not connected.");
            }

            // Appends CR LF. When not connected it throws synchronously instead of returning a
            // faulted task.
            return SerialInterface.WriteAsync(LineEncoding.GetBytes(line + "\r\n"));
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            // Set first, so ReadLoop stops after its current read and later calls to Connect and
            // RunAsync throw.
            _disposed = true;
            _connected = false;
            Fail(new ObjectDisposedException(nameof(SicsProcessor)));
            try
            {
                // Waits at most one second for the close; a failure is only logged and disposal
                // goes on.
                SerialInterface.Close().Wait(1000);
            }
            catch (Exception e)
            {
                Logger.Debug("Closing the interface failed", e);
            }

            // The reader must be gone before the port's handle can be reused by another port.
            Thread reader;
            lock (_lock)
            {
                reader = _reader;
            }

            // Skipped when Dispose runs on the reader thread itself, e.g. from a ConnectionLost
            // handler, because a thread cannot wait for its own end. Otherwise the wait lasts at
            // most two seconds.
            if (reader != null && reader != Thread.CurrentThread)
            {
                reader.Join(2000);
            }
        }

        private async Task RunAsync(SicsCommand command, ExecutionOptions options, CancellationToken cancellationToken, string embeddedLine = null)
        {
            ThrowIfDisposed();
            // Cancellation while waiting throws before the try block, so a semaphore that was
            // never taken is not released.
            await _line.WaitAsync(cancellationToken).ConfigureAwait(false);

            var execution = new Execution(command, options);
            try
            {
                // Checked only after the semaphore is taken, because a disconnect can happen while
                // waiting for it.
                if (!_connected)
                {
                    throw new ConnectorException("The balance is not connected.");
                }

                List<string> earlier;
                // The pending lines are taken and _current is set in one locked step. A line that
                // arrives at that moment either lands in earlier or goes to this execution; none
                // is lost between the two.
                lock (_lock)
                {
                    earlier = new List<string>(_pendingLines);
                    _pendingLines.Clear();
                    _current = execution;
                }

                await WriteLineAsync(embeddedLine ?? command.CommandLine).ConfigureAwait(false);
                // With DiscardData the earlier lines are dropped. Otherwise they reach the command
                // after its line is written, so a line read in the meantime can arrive before
                // them.
                if (!options.DiscardData)
                {
                    foreach (string line in earlier)
                    {
                        Dispatch(line);
                    }
                }

                // Throws the execution's error, a TimeoutException or a cancellation; in each case
                // the finally block frees the line.
                await WaitAsync(execution, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                lock (_lock)
                {
                    // Clearing makes late answers, e.g. those after a timeout, go to the pending
                    // queue instead of a command that has stopped waiting.
                    if (_current == execution)
                    {
                        _current = null;
                    }
                }

                _line.Release();
            }
        }

        private static async Task WaitAsync(Execution execution, CancellationToken cancellationToken)
        {
            // Example: with TimeoutMs 5000 and ResponseTimeCheck set, a line handled at 3000 ms
            // restarts the clock, so the wait lasts until 5000 ms after the last line. Without
            // ResponseTimeCheck the limit is 5000 ms from the start.
            long timeout = execution.Command.TimeoutMs;
            while (true)
            {
                long elapsed = (execution.Options.ResponseTimeCheck ? execution.SinceLastLine : execution.SinceStart).ElapsedMilliseconds;
                // A timeout of int.MaxValue or more becomes -1, which makes Task.Delay wait
                // forever.
                long remaining = timeout >= int.MaxValue ? -1 : Math.Max(0, timeout - elapsed);
                if (remaining == 0)
                {
                    throw new TimeoutException("The balance did not answer " + execution.Command.RequestCode + " within " + timeout + " ms.");
                }

                // The token cancels the delay, so cancellation also wakes this wait. When a delay
                // ends on time, the loop works out the remaining time again, and that time may
                // have grown if a line restarted the clock.
                var finished = await Task.WhenAny(execution.Done.Task, Task.Delay((int)remaining, cancellationToken)).ConfigureAwait(false);
                if (finished == execution.Done.Task)
                {
                    // Awaited again so that an exception the execution ended with is thrown here.
                    await execution.Done.Task.ConfigureAwait(false);
                    return;
                }

                // Reached when the delay wins; a cancelled delay throws here, and an expired one
                // goes round the loop again.
                cancellationToken.ThrowIfCancellationRequested();
            }
        }

        private void ReadLoop()
        {
            var buffer = new byte[4096];
            // _disposed is read without the lock, and only between reads.
            while (!_disposed)
            {
                int count;
                try
                {
                    // Blocks until bytes arrive; an exception is treated like a read of zero bytes
                    // and ends the loop.
                    count = SerialInterface.Read(buffer);
                }
                catch (Exception e)
                {
                    Logger.Debug("Reading from " + SerialInterface.Name + " failed", e);
                    count = 0;
                }

                if (count <= 0)
                {
                    // Only a loss that happens while connected fails the command and raises
                    // ConnectionLost; after Disconnect or Dispose the thread ends quietly.
                    if (_connected)
                    {
                        _connected = false;
                        Fail(new ConnectorException("The connection to the balance was lost."));
                        ConnectionLost?.Invoke(this, EventArgs.Empty);
                    }

                    lock (_lock)
                    {
                        // Cleared so that the next Connect starts a fresh reader.
                        _reader = null;
                    }

                    return;
                }

                Receive(buffer, count);
            }
        }

        private void Receive(byte[] buffer, int count)
        {
            var lines = new List<string>();
            Action<byte[]>[] rawListeners;
            lock (_lock)
            {
                // The listeners are copied under the lock and called outside it, so they run
                // without holding _lock.
                rawListeners = _rawListeners.ToArray();
                if (rawListeners.Length == 0)
                {
                    // A line ends at '\n' and loses its trailing '\r' characters. For example, "I1
                    // A\r\nI4" gives the line "I1 A" and leaves "I4" waiting for the next read.
                    foreach (char c in LineEncoding.GetString(buffer, 0, count))
                    {
                        if (c == '\n')
                        {
                            lines.Add(_receivedLine.ToString().TrimEnd('\r'));
                            _receivedLine.Clear();
                        }
                        else
                        {
                            _receivedLine.Append(c);
                        }
                    }
                }
            }

            if (rawListeners.Length > 0)
            {
                // Each chunk is copied into an array of exactly count bytes, and all listeners
                // share that array.
                var data = new byte[count];
                Array.Copy(buffer, data, count);
                foreach (var listener in rawListeners)
                {
                    listener(data);
                }

                return;
            }

            // Dispatched outside the lock, in the order the lines arrived.
            foreach (string line in lines)
            {
                Dispatch(line);
            }
        }

        /// <summary>
        /// Gives a line to the running command, or keeps it for the next one.
        /// </summary>
        private void Dispatch(string line)
        {
            Execution execution;
            lock (_lock)
            {
                execution = _current;
                // An execution that has finished but not yet been cleared counts as none, so its
                // late answers wait for the next command.
                if (execution == null || execution.Done.Task.IsCompleted)
                {
                    // Empty lines are dropped instead of queued; for an open execution they are
                    // still parsed.
                    if (line.Length > 0)
                    {
                        _pendingLines.Enqueue(line);
                        while (_pendingLines.Count > MaxPendingLines)
                        {
                            _pendingLines.Dequeue();
                        }
                    }

                    return;
                }
            }

            var response = Response.Parse(line, execution.Options.ParseResponse);
            var command = execution.Command;
            // An answer whose code the command does not accept ends the run only when ErrorOf maps
            // it to an error, which is thrown only with ThrowIfSicsError. Any other such answer is
            // handled only in transparent mode and is ignored otherwise.
            if (!command.AcceptsResponseCode(response.ResponseCode))
            {
                Exception error = ErrorOf(response, command);
                if (error != null)
                {
                    execution.Finish(execution.Options.ThrowIfSicsError ? error : null);
                }
                else if (execution.Options.Transparent)
                {
                    Handle(execution, response);
                }

                return;
            }

            Handle(execution, response);
        }

        private static void Handle(Execution execution, Response response)
        {
            // Each handled line restarts the clock that WaitAsync uses with ResponseTimeCheck.
            execution.SinceLastLine.Restart();
            SicsCommand.State state;
            try
            {
                state = execution.Command.HandleResponse(response);
            }
            catch (Exception e)
            {
                // ThrowIfSicsError decides for a CommandFailedException, and RethrowExceptions
                // decides for any other exception. An exception that is not raised is logged, and
                // the run ends as a success.
                bool sicsError = e is CommandFailedException;
                bool raise = sicsError ? execution.Options.ThrowIfSicsError : execution.Options.RethrowExceptions;
                if (!raise)
                {
                    Logger.Info("Command " + execution.Command.RequestCode + " ended by its answer " + response.Line, e);
                }

                execution.Finish(raise ? e : null);
                return;
            }

            switch (state)
            {
                case SicsCommand.State.IsRunning:
                    // IsRunning keeps the execution open for more lines, unless SkipDefaultAnswer
                    // ends it at the first one.
                    if (execution.Options.SkipDefaultAnswer)
                    {
                        execution.Finish(null);
                    }

                    break;
                // Error, e.g. StatusCommand's answer for status "C", fails the run only with
                // ThrowIfSicsError and otherwise ends it quietly.
                case SicsCommand.State.Error:
                    execution.Finish(execution.Options.ThrowIfSicsError
                        ? new CommandFailedException(response, "Command " + execution.Command.RequestCode + " failed: " + response.Line)
                        : null);
                    break;
                default:
                    execution.Finish(null);
                    break;
            }
        }

        /// <summary>
        /// The exception for an error answer: "ES" (unknown command), "EL" (not possible now),
        /// "ET" (the balance received the line garbled).
        /// </summary>
        private static Exception ErrorOf(Response response, SicsCommand command)
        {
            // Only an answer with no data fields counts as an error; any fields give null.
            if (response.Data.Count > 0)
            {
                return null;
            }

            switch (response.ResponseCode)
            {
                case "ES":
                    return new SyntaxErrorException(command.CommandLine);
                case "EL":
                    return new LogicErrorException(command.CommandLine);
                case "ET":
                    return new ConnectorException("The balance received " + command.RequestCode + " with a transmission error.");
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reads _current under the lock and finishes it outside the lock.
        /// </summary>
        private void Fail(Exception error)
        {
            Execution execution;
            lock (_lock)
            {
                execution = _current;
            }

            execution?.Finish(error);
        }

        private void ThrowIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(SicsProcessor));
            }
        }

        /// <summary>
        /// One run of a command: its options, its clocks and how it ended.
        /// </summary>
        private sealed class Execution
        {
            public Execution(SicsCommand command, ExecutionOptions options)
            {
                Command = command;
                Options = options;
            }

            public SicsCommand Command { get; }

            public ExecutionOptions Options { get; }

            /// <summary>
            /// Both clocks start when RunAsync creates the execution, after taking the semaphore
            /// and before writing; Handle restarts SinceLastLine for each line it handles.
            /// </summary>
            public Stopwatch SinceStart { get; } = Stopwatch.StartNew();

            public Stopwatch SinceLastLine { get; } = Stopwatch.StartNew();

            /// <summary>
            /// Continuations run asynchronously, so finishing from the reader thread does not run
            /// the awaiting command code on that thread.
            /// </summary>
            public TaskCompletionSource<bool> Done { get; } = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            /// <summary>
            /// Only the first Finish counts; later calls, e.g. from a disconnect after the run has
            /// ended, have no effect.
            /// </summary>
            public void Finish(Exception error)
            {
                if (error == null)
                {
                    Done.TrySetResult(true);
                }
                else
                {
                    Done.TrySetException(error);
                }
            }
        }
    }
}
