/*
 * Runs SicsProcessor over a ComPortInterface against a Balance on a PtyBalance pseudo-terminal.
 * ConnectAsync builds and connects the processor and keeps it in a field, so Dispose can release
 * it before the port. Each test sets the balance's state directly: load, stability, eco level,
 * sensitivity error. It then sends commands and checks their answers, their errors and the
 * balance's state. The WeightLineCommand below accepts only answers whose first data item is "S".
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using SicsBalance;
using Xunit;

namespace PRIRONOR.Calralio.Sics.Tests
{
    /// <summary>
    /// The protocol over a serial port: the library's port and processor against the balance
    /// stand-in on a pseudo-terminal.
    /// </summary>
    public sealed class SicsProcessorTests : IDisposable
    {
        private readonly Balance _balance = new Balance();
        private readonly PtyBalance _port;
        /// <summary>
        /// Set by ConnectAsync even when Connect then throws, and null if no test connected, hence
        /// the null-conditional dispose.
        /// </summary>
        private SicsProcessor _processor;

        public SicsProcessorTests()
        {
            _port = new PtyBalance(_balance);
        }

        public void Dispose()
        {
            _processor?.Dispose();
            _port.Dispose();
        }

        private async Task<SicsProcessor> ConnectAsync(SicsProcessor.Mode mode)
        {
            // The port uses XOnXOff handshaking; a balance that never answers fails the connect
            // after 3000 ms.
            _processor = new SicsProcessor(new ComPortInterface(_port.SlaveName, Handshake.XOnXOff), mode) { ConnectTimeoutMs = 3000 };
            await _processor.Connect(CancellationToken.None);
            return _processor;
        }

        [Fact]
        public async Task ConnectedBalanceTellsItsModelSerialNumberAndFirmware()
        {
            var processor = await ConnectAsync(SicsProcessor.Mode.SicsSics);

            Assert.Equal("XPR205", await new SingleStringReadCommand(processor, "I11").ExecuteAsync(CancellationToken.None));
            Assert.Equal("B912345678", await new SingleStringReadCommand(processor, "I4").ExecuteAsync(CancellationToken.None));
            Assert.Equal("2.30.1", await new SingleStringReadCommand(processor, "I3").ExecuteAsync(CancellationToken.None));
        }

        [Fact]
        public async Task BasicLevelBalanceRejectsTheFullProbeButConnectsInEcoMode()
        {
            _balance.Eco = true;

            // An eco balance rejects the full SicsSics probe with a syntax error. _processor was
            // assigned before Connect threw, so it is disposed here, before ConnectAsync replaces
            // the field and its port would stay open.
            await Assert.ThrowsAsync<SyntaxErrorException>(() => ConnectAsync(SicsProcessor.Mode.SicsSics));
            _processor.Dispose();
            var processor = await ConnectAsync(SicsProcessor.Mode.SicsEco);

            // An unknown command still fails with a syntax error once connected in eco mode.
            await Assert.ThrowsAsync<SyntaxErrorException>(() => new StatusCommand(processor, "XX99").ExecuteAsync(CancellationToken.None));
        }

        [Fact]
        public async Task ZeroAndTareLeaveTheNetLoadAsTheStableReading()
        {
            var processor = await ConnectAsync(SicsProcessor.Mode.Normal);
            // Trace: 0.0021 g is zeroed away, 50 g is then tared, and only the 12.3456 g added
            // afterwards is the net stable reading.
            _balance.LoadGram = 0.0021m;
            await new StatusCommand(processor, "Z").ExecuteAsync(CancellationToken.None);
            _balance.LoadGram += 50m;

            var tare = await new WeightLineCommand(processor, "T").Read();
            _balance.LoadGram += 12.3456m;
            // "SI" is sent and the answer is matched by the response code "S".
            var reading = await new WeightLineCommand(processor, "SI", "S").Read();

            Assert.Equal(new[] { "S", "50.0000", "g" }, tare);
            Assert.Equal(new[] { "S", "12.3456", "g" }, reading);
        }

        [Fact]
        public async Task UnstableBalanceRefusesToZeroWithItsStatus()
        {
            var processor = await ConnectAsync(SicsProcessor.Mode.Normal);
            // An unstable balance cannot zero.
            _balance.Stable = false;

            var error = await Assert.ThrowsAsync<CommandFailedException>(() => new StatusCommand(processor, "Z").ExecuteAsync(CancellationToken.None));

            // The failure carries the balance's answer: code "Z" with status "I".
            Assert.Equal("Z", error.Response.ResponseCode);
            Assert.Equal("I", error.Response.Data[0]);
            // Without throwing, the error only ends the command.
            await new StatusCommand(processor, "Z").ExecuteAsync(CancellationToken.None, throwIfSicsError: false);
        }

        [Fact]
        public async Task InternalAdjustmentRunsThroughItsProgressLineAndRemovesTheError()
        {
            var processor = await ConnectAsync(SicsProcessor.Mode.Normal);
            _balance.SensitivityError = 0.0001m;
            _balance.LoadGram = 100m;
            // Adjusting with 100 g on the pan fails; the adjustment below runs only after the pan
            // is emptied.
            await Assert.ThrowsAsync<CommandFailedException>(() => new StatusCommand(processor, "C3").ExecuteAsync(CancellationToken.None));

            _balance.LoadGram = 0m;
            await new StatusCommand(processor, "C3").ExecuteAsync(CancellationToken.None);
            _balance.LoadGram = 100m;

            // With the sensitivity error removed, 100 g reads as exactly 100.0000 g.
            Assert.Equal(new[] { "S", "100.0000", "g" }, await new WeightLineCommand(processor, "SI", "S").Read());
            Assert.Equal(new[] { "1 internal 0.0200" }, _balance.AdjustmentHistory);
        }

        [Fact]
        public async Task UnansweredCommandTimesOutAndTheLateAnswerIsDroppedWhenAsked()
        {
            var processor = await ConnectAsync(SicsProcessor.Mode.Normal);

            // "I4" answers as "I4", so a command that waits for "Q4" gets no answer of its own.
            await Assert.ThrowsAsync<TimeoutException>(() => new StatusCommand(processor, "I4", "Q4") { TimeoutMs = 300 }.ExecuteAsync(CancellationToken.None));
            // "I3" would normally answer in the default time; discardData: true is the asking in
            // the test name, dropping the answer left over from the timed-out command so this read
            // gets its own.
            var late = new SingleStringReadCommand(processor, "I3") { TimeoutMs = 1000 };

            Assert.Equal("2.30.1", await late.ExecuteAsync(CancellationToken.None, discardData: true));
        }

        [Fact]
        public async Task CommandOutsideTheQueueWaitsForTheRunningOne()
        {
            var processor = await ConnectAsync(SicsProcessor.Mode.Normal);
            // Not awaited: this command stays running until its 300 ms timeout.
            var running = new StatusCommand(processor, "I4", "Q4") { TimeoutMs = 300 }.ExecuteAsync(CancellationToken.None);

            // Per the test's name, the two positional flags send this command outside the queue;
            // it still waits for the running command and answers only after that one has timed
            // out.
            var next = new SingleStringReadCommand(processor, "I3").ExecuteAsync(CancellationToken.None, true, false);

            await Assert.ThrowsAsync<TimeoutException>(() => running);
            Assert.Equal("2.30.1", await next);
        }

        /// <summary>
        /// Reads an answer whose status is a weight status (e.g. "S S 12.3 g").
        /// </summary>
        private sealed class WeightLineCommand : SicsCommand
        {
            /// <summary>
            /// The data of the last response; null until one arrives.
            /// </summary>
            private IReadOnlyList<string> _data;

            /// <summary>
            /// A null response code still becomes a one-element array holding null.
            /// </summary>
            public WeightLineCommand(ISicsClient client, string requestCode, string responseCode = null)
                : base(client, requestCode, new[] { responseCode })
            {
            }

            public async Task<IReadOnlyList<string>> Read()
            {
                await ExecuteAsync(CancellationToken.None);
                return _data;
            }

            protected override State OnNewResponse(Response response)
            {
                _data = response.Data;
                // Only a first data item of "S" completes the command; any other weight status
                // ends it in Error.
                return response.Data[0] == "S" ? State.Completed : State.Error;
            }
        }
    }
}
