/*
 * Reads RFID parameters from a device over SICS with the XM0057 command and reports progress
 * through RfIdCtrlState and the RfIdStateChanged event. Each read sets Running, then Ready on
 * success, or Error on failure with the exception message kept in DeviceMessage. All reads use the
 * cancellation token source supplied to the constructor.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    public class RfIdCtrl : ObservableObject
    {
        public readonly int DosingModulRfIdReaderId;
        private readonly ISicsClient _sicsClient;
        private readonly CancellationTokenSource _cancellationTokenSource;

        private RfIdCtrlState _rfIdCtrlState;
        public event EventHandler RfIdStateChanged;

        public RfIdCtrlState RfIdCtrlState
        {
            get { return _rfIdCtrlState; }
            set
            {
                _rfIdCtrlState = value;
                // Raises RfIdStateChanged on every assignment, even when the state is unchanged;
                // it does not raise PropertyChanged.
                RfIdCtrlStateChanged(this, EventArgs.Empty);
            }
        }

        private void RfIdCtrlStateChanged(object sender, EventArgs e)
        {
            RfIdStateChanged?.Invoke(sender, e);
        }
        public string DeviceMessage = "";

        public RfIdCtrl(ISicsClient sicsClient,
            CancellationTokenSource cancellationTokenSource)
        {
            if (sicsClient == null)
                throw new ArgumentNullException(nameof(sicsClient));

            if (cancellationTokenSource == null)
                throw new ArgumentNullException(nameof(cancellationTokenSource));

            _cancellationTokenSource = cancellationTokenSource;
            _sicsClient = sicsClient;
        }

        /// <summary>
        /// Parses with NumberStyles.Any and the invariant culture, so "42" gives 42 and "1,000"
        /// gives 1000. A failed read returns an empty string, which cannot be parsed and therefore
        /// throws ResponseParsingException.
        /// </summary>
        public async Task<int> GetIntGetRfIdParameter(int deviceId, RfIdParameters parameter)
        {
            string rfIdAnswerString = await GetRfIdStringParameter(deviceId, parameter);
            int rfIdValue;
            if (int.TryParse(rfIdAnswerString, NumberStyles.Any, CultureInfo.InvariantCulture, out rfIdValue))
                return rfIdValue;
            else
                throw new ResponseParsingException();
        }
        /// <summary>
        /// The reply must have exactly five fields, and the fifth is returned. Failures,
        /// cancellation included, are not rethrown: the state becomes Error and an empty string is
        /// returned.
        /// </summary>
        public async Task<string> GetRfIdStringParameter(int deviceId, RfIdParameters parameter)
        {
            RfIdCtrlState = RfIdCtrlState.Running;
            string answerString = "";
            
            try
            {
                await new Sics.ListReadCommand(_sicsClient, (data) =>
                {
                    if (data.Count != 5)
                        throw new ResponseParsingException();

                    answerString = data[4];
                }, "XM0057")
                    .AddArgument(deviceId)
                    .AddArgument((int)parameter)
                    .ExecuteAsync(_cancellationTokenSource.Token, waitForIdle: true);
                RfIdCtrlState = RfIdCtrlState.Ready;
                return answerString;
            }
            catch (Exception ex)
            {
                DeviceMessage = ex.Message;
                RfIdCtrlState = RfIdCtrlState.Error;
            }
            return "";
        }
    }
}
