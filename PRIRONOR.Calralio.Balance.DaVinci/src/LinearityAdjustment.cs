/*
 * Runs a linearity adjustment on a DaVinci balance over SICS. Execute maps the requested method to
 * a numeric argument, switches the balance into calibration mode if needed, and zeroes it. It then
 * sends a list-read command and passes OnNewResponse as the callback for its responses.
 * OnNewResponse turns each response into a LinearityState, often depending on the previous state,
 * and derives TestWeight on some steps. ExecutorResult holds the overall outcome, and every State
 * assignment raises PropertyChanged so observers can follow progress.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.DaVinci
{
    /// <summary>
    /// Diese Klasse führt eine Justierung (Linearity Adjustment) an einer DaVinci Waage aus.
    /// </summary>
    public class LinearityAdjustment : ObservableObject, ILinearityAdjustment
    {
        private readonly ISicsClient _sicsClient;
        private readonly IBalance _balance;
        /// <summary>
        /// Read directly by OnNewResponse to choose the next state. Execute always sets it to
        /// FreigabeWaageEntlasten before the command is sent, so every response sequence starts
        /// from there.
        /// </summary>
        private LinearityState _state;

        ///<inheritdoc />
        public LinearityState State
        {
            get
            {
                return _state;
            }
            set
            {
                // There is no equality check, so observers are notified on every assignment, even
                // when the value is unchanged.
                _state = value;
                RaisePropertyChanged();
            }
        }

        ///<inheritdoc />
        public ExecutorResult ExecutorResult { get; private set; }

        ///<inheritdoc />
        public Weight TestWeight { get; private set; } = Weight.Zero;

        /// <summary>
        /// Initialisiert ein neues Objekt vom Typ <see cref="LinearityAdjustment"/>.
        /// </summary>
        /// <param name="sicsClient">Der SICS Client</param>
        /// <param name="balance">Die Waage</param>
        public LinearityAdjustment(ISicsClient sicsClient, IBalance balance)
        {
            if (sicsClient == null) { throw new ArgumentNullException(nameof(sicsClient)); }
            if (balance == null) { throw new ArgumentNullException(nameof(balance)); }

            _sicsClient = sicsClient;
            _balance = balance;
        }

        ///<inheritdoc />
        public async Task Execute(LinearityMethod linearityMethod, CancellationToken cancellationToken)
        {
            // Both are reset at the start so that a run that throws early does not report values
            // from an earlier run.
            TestWeight = Weight.Zero;
            ExecutorResult = ExecutorResult.Undefined;

            int method;
            // Maps the method to the argument sent with the command: ProductionLinearization
            // becomes 2, StandardCalibration 1 and ProductionCalibration 4. Any other value throws
            // before the balance is touched.
            switch (linearityMethod)
            {
                case LinearityMethod.ProductionLinearization:
                    method = 2;
                    break;
                case LinearityMethod.StandardCalibration:
                    method = 1;
                    break;
                case LinearityMethod.ProductionCalibration:
                    method = 4;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(linearityMethod), linearityMethod, null);
            }

            try
            {
                var balanceMode = await _balance.GetBalanceModeAsync(cancellationToken);
                // The mode is only switched, and Preparing only reported, when the balance is not
                // already in calibration mode.
                if (balanceMode != BalanceMode.CalibrationMode)
                {
                    State = LinearityState.Preparing;
                    await _balance.SetBalanceModeAsync(BalanceMode.CalibrationMode, cancellationToken, true);
                }

                State = LinearityState.FreigabeWaageEntlasten;
                await _balance.SetBalanceToZeroAsync(cancellationToken);
            }
            catch (ConnectorException)
            {
                // Connector failures propagate with ExecutorResult left at Undefined. A timeout
                // becomes AdjustmentError. Any other failure, including one while reading or
                // setting the mode, becomes CannotZeroTheBalance. All three are rethrown.
                throw;
            }
            catch (TimeoutException)
            {
                ExecutorResult = ExecutorResult.AdjustmentError;
                throw;
            }
            catch (Exception)
            {
                ExecutorResult = ExecutorResult.CannotZeroTheBalance;
                throw;
            }

            try
            {
                State = LinearityState.Ausloesen;

                var command = new ListReadCommand(_sicsClient, OnNewResponse, "XP0622");
                // Allows 200000 ms, which is 200 seconds, for the whole sequence.
                command.TimeoutMs = 200000;
                await command.AddArgument(method).ExecuteAsync(cancellationToken);

                ExecutorResult = ExecutorResult.Ok;
            }
            catch (CommandFailedException exc)
            {
                // The response data is checked against two exact patterns. Two items "E","0"
                // become AdjustmentError, and "E","1" become CannotZeroTheBalance. Anything else
                // becomes Failed. These cases return normally instead of throwing. Exceptions
                // other than CommandFailedException are not caught here.
                if (exc.Response.Data.Count == 2 && exc.Response.Data[0] == "E" && exc.Response.Data[1] == "0")
                {
                    ExecutorResult = ExecutorResult.AdjustmentError;
                    return;
                }

                if (exc.Response.Data.Count == 2 && exc.Response.Data[0] == "E" && exc.Response.Data[1] == "1")
                {
                    ExecutorResult = ExecutorResult.CannotZeroTheBalance;
                    return;
                }

                ExecutorResult = ExecutorResult.Failed;
            }
        }

        /// <summary>
        /// Single-item responses are ignored. Otherwise exactly six fields are required: data[2] is
        /// the status and data[4] the step pattern. data[5] carries the weight used for TestWeight.
        /// </summary>
        private void OnNewResponse(IReadOnlyList<string> data)
        {
            if (data.Count == 1) { return; }

            if (data.Count != 6) { throw new ResponseParsingException(); }

            if (data[2] == "C") { return; }

            // A status of "C" was already skipped above. Only "R" counts as ok, and every other
            // status is treated as not ok.
            var isOk = data[2] == "R";

            switch (data[4])
            {
                case "1+0":
                    State = isOk ? LinearityState.Ok_11 : LinearityState.NotOk_12;
                    break;

                case "1+2":
                    if (isOk)
                    {
                        // The reported value is halved for this two-part step, so a value of 200
                        // in data[5] gives a TestWeight of 100. TestWeight is set before the
                        // sequence check, so it changes even when the state becomes NotOk_10.
                        TestWeight = Weight.FromString(data[5], CultureInfo.InvariantCulture) / 2;
                    }

                    // The next state depends on the current one. Only after a "1+0" outcome
                    // (Ok_11 or NotOk_12) or a previous "1+2" outcome does the step report Ok_13
                    // or NotOk_14; otherwise it is out of sequence and becomes NotOk_10.
                    if (_state == LinearityState.Ok_11 ||
                        _state == LinearityState.NotOk_12 || 
                        _state == LinearityState.Ok_13 || 
                        _state == LinearityState.NotOk_14)
                    {
                        State = isOk ? LinearityState.Ok_13 : LinearityState.NotOk_14;
                    }
                    else
                    {
                        State = LinearityState.NotOk_10;
                    }

                    break;

                case "0+2":
                    State = isOk ? LinearityState.Ok_19 : LinearityState.NotOk_16;
                    break;

                case "0+0":
                    // Once a "0+2" step has failed (NotOk_16) or a failed "0+0" chain has begun,
                    // it stays in the failure branch. For example, NotOk_16 followed by an ok
                    // "0+0" gives NotOk_25, not Ok_08.
                    if (_state == LinearityState.NotOk_16 ||
                        _state == LinearityState.NotOk_25 ||
                        _state == LinearityState.NotOk_18)
                    {
                        State = isOk ? LinearityState.NotOk_25 : LinearityState.NotOk_18;
                    }
                    else
                    {
                        State = isOk ? LinearityState.Ok_08 : LinearityState.NotOk_09;
                    }

                    break;

                case "1+0+0+0":
                    State = isOk ? LinearityState.Ok_11 : LinearityState.NotOk_12;
                    break;

                case "1+2+0+0":
                    State = isOk ? LinearityState.Ok_13 : LinearityState.NotOk_14;
                    break;

                case "1+2+3+0":
                    State = isOk ? LinearityState.Ok_15 : LinearityState.NotOk_16;
                    break;

                case "1+2+3+4":
                    if (isOk)
                    {
                        // For the four-part step the reported value is quartered, so 200 gives 50.
                        TestWeight = Weight.FromString(data[5], CultureInfo.InvariantCulture) / 4;
                    }

                    // This step only continues a run that is already in NotOk_16, NotOk_17 or
                    // NotOk_18. From any other state it becomes NotOk_10.
                    if (_state == LinearityState.NotOk_16 ||
                        _state == LinearityState.NotOk_17 ||
                        _state == LinearityState.NotOk_18)
                    {
                        State = isOk ? LinearityState.NotOk_17 : LinearityState.NotOk_18;
                    }
                    else
                    {
                        State = LinearityState.NotOk_10;
                    }

                    break;

                case "0+2+3+4":
                    State = isOk ? LinearityState.Ok_19 : LinearityState.NotOk_20;
                    break;

                case "0+2+3+0":
                    State = isOk ? LinearityState.Ok_21 : LinearityState.NotOk_22;
                    break;

                case "0+2+0+0":
                    State = isOk ? LinearityState.Ok_23 : LinearityState.NotOk_24;
                    break;

                case "0+0+0+0":
                    // This mirrors the "0+0" case for four-part patterns: after NotOk_24, NotOk_25
                    // or NotOk_26 the result stays NotOk_25 or NotOk_26.
                    if (_state == LinearityState.NotOk_24 ||
                        _state == LinearityState.NotOk_25 ||
                        _state == LinearityState.NotOk_26)
                    {
                        State = isOk ? LinearityState.NotOk_25 : LinearityState.NotOk_26;
                    }
                    else
                    {
                        State = isOk ? LinearityState.Ok_08 : LinearityState.NotOk_09;
                    }
                    break;

                default:
                    // Any step pattern not listed above sets Undefined_07 instead of throwing.
                    State = LinearityState.Undefined_07;
                    break;
            }
        }
    }
}
