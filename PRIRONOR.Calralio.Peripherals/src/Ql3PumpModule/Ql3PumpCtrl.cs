/*
 * Controls a pump module over a SICS client and keeps its last known state for observers. Start,
 * stop and pressure-setting calls move Ql3PumpCtrlState to Running and back to Ready. The status
 * and pressure reads use the same client, and a status read can move the state to one of two fault
 * states. Any failure is caught rather than thrown: the state becomes Error and, for the commands,
 * the exception text is kept in DeviceMessage. Every call except EmergencyStop uses the token of
 * the source passed to the constructor.
 */
namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule
{
    using System;
    using System.Threading;

    using PRIRONOR.Calralio.Sics;
    using System.Threading.Tasks;

    internal class Ql3PumpCtrl : ObservableObject
    {
        private Ql3PumpCtrlState _ql3PumpCtrlState;

        private readonly ISicsClient _sicsClient;
        private readonly CancellationTokenSource _cancellationTokenSource;

        public string DeviceMessage = "";

        public event EventHandler Ql3PumpStateChanged;

        public Ql3PumpCtrlState Ql3PumpCtrlState
        {
            get { return _ql3PumpCtrlState; }
            // Every assignment raises Ql3PumpStateChanged, even when the new value equals the old
            // one.
            set { _ql3PumpCtrlState = value; OnQl3PumpStateChanged(this, EventArgs.Empty); }
        }

        public Ql3PumpCtrl(ISicsClient sicsClient, CancellationTokenSource cancellationTokenSource)
        {
            if (sicsClient == null)
            {
                throw new ArgumentNullException("sicsClient");
            }

            if (cancellationTokenSource == null)
            {
                throw new ArgumentNullException("cancellationTokenSource");
            }

            _cancellationTokenSource = cancellationTokenSource;
            _sicsClient = sicsClient;
        }


        /// <summary>
        /// With setReadyStatus false, the state changes only if the command fails, so a caller
        /// chaining several commands can manage Running and Ready itself.
        /// </summary>
        public async Task StartPump(bool setReadyStatus = true)
        {
            await StartStopPump(StartStop.Start, setReadyStatus);
        }

        public async Task StopPump(bool setReadyStatus = true)
        {
            await StartStopPump(StartStop.Stop, setReadyStatus);
        }

        public async Task EmergencyStop()
        {
            try
            {
                // Uses CancellationToken.None instead of the shared source, so the stop is still
                // sent after that source has been cancelled; any failure is swallowed and leaves
                // the state untouched.
                SicsCommand command = new StatusCommand(_sicsClient, "XM0046");
                // 30000 ms gives the pump up to 30 seconds to answer before the command fails.
                command.TimeoutMs = 30000;
                await command.AddArgument(0)
                    .AddArgument(0).ExecuteAsync(CancellationToken.None, true, true);
            }
            catch (Exception)
            {
            }
        }

        private async Task StartStopPump(StartStop startStopParameter, bool setReadyStatus = true)
        {
            if (setReadyStatus)
            {
                // Set before sending, so observers see Running for the whole time the command is
                // in flight.
                Ql3PumpCtrlState = Ql3PumpCtrlState.Running;
            }

            try
            {
                SicsCommand command = new StatusCommand(_sicsClient, "XM0046");
                command.TimeoutMs = 30000;
                // The StartStop value is sent as its integer value, so the command differs from an
                // emergency stop only in its second argument.
                await command.AddArgument(0)
                    .AddArgument((int)startStopParameter)
                    .ExecuteAsync(_cancellationTokenSource.Token, true, true);

                if (setReadyStatus)
                {
                    Ql3PumpCtrlState = Ql3PumpCtrlState.Ready;
                }
            }
            catch (Exception e)
            {
                DeviceMessage = e.Message;
                // Cancellation of the shared source also lands here, so a cancelled command shows
                // as Error.
                Ql3PumpCtrlState = Ql3PumpCtrlState.Error;
            }
        }

        public async Task SetPressure(decimal pressure, bool setReadyStatus = true)
        {
            if (setReadyStatus)
            {
                Ql3PumpCtrlState = Ql3PumpCtrlState.Running;
            }

            try
            {
                SicsCommand command = new StatusCommand(_sicsClient, "XM0045");
                command.TimeoutMs = 30000;
                // Invariant culture keeps the decimal point in the value: 1.5m is sent as 1.5 even
                // where the current culture would write 1,5.
                await command.AddArgument(0)
                    .AddArgumentNoQuotes(" 0.2 ").AddArgumentNoQuotes(pressure.ToString(System.Globalization.CultureInfo.InvariantCulture))
                    .ExecuteAsync(_cancellationTokenSource.Token, true, true);

                if (setReadyStatus)
                {
                    Ql3PumpCtrlState = Ql3PumpCtrlState.Ready;
                }
            }
            catch (Exception e)
            {
                DeviceMessage = e.Message;
                Ql3PumpCtrlState = Ql3PumpCtrlState.Error;
            }
        }

        public async Task<uint> GetActSystemStatus()
        {
            uint systemStatus = 0;

            try
            {
                await new ListReadCommand(_sicsClient, data =>
                {
                    // The reply must have exactly three fields, and the value is the third; any
                    // other count throws and ends in Error.
                    if (data.Count != 3)
                    {
                        throw new ResponseParsingException();
                    }

                    // If the text does not parse, TryParse writes 0, which falls to the default
                    // case and leaves the state unchanged.
                    uint.TryParse(data[2], out systemStatus);
                }, "XM0049").AddArgument(0).ExecuteAsync(_cancellationTokenSource.Token, true, true);

                // Only codes 2, 3 and 4 change the state here; any other code is returned without
                // touching the state.
                switch (systemStatus)
                {
                    case 2:
                    case 4:
                        DeviceMessage = Peripherals.Properties.PeripheralsText.Bar;
                        Ql3PumpCtrlState = Ql3PumpCtrlState.LeakageErrorState;
                        break;
                    case 3:
                        DeviceMessage = Peripherals.Properties.PeripheralsText.Bar;
                        Ql3PumpCtrlState = Ql3PumpCtrlState.OverPressureState;
                        break;
                    default:
                        break;
                }

                return systemStatus;
            }
            catch (Exception)
            {
                Ql3PumpCtrlState = Ql3PumpCtrlState.Error;
                return 0;
            }
        }

        public async Task<decimal> GetActPressure()
        {
            decimal pressure = 0.1M;

            try
            {
                await new ListReadCommand(_sicsClient, data =>
                {
                    if (data.Count != 3)
                    {
                       throw new ResponseParsingException();
                    }

                    // A reply that does not parse makes TryParse write 0, so 0 is returned, while
                    // a failed command returns 0.1 from the catch below.
                    decimal.TryParse(data[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out pressure);
                }, "XM0047").AddArgument(0).ExecuteAsync(_cancellationTokenSource.Token, true, true);

                return pressure;
            }
            catch (Exception)
            {
                Ql3PumpCtrlState = Ql3PumpCtrlState.Error;
                return 0.1M;
            }
        }

        private void OnQl3PumpStateChanged(object sender, EventArgs e)
        {
            // The sender is passed through unchanged; the property setter always passes this
            // controller.
            if (Ql3PumpStateChanged != null)
                Ql3PumpStateChanged(sender, e);
        }
    }
}
