/*
 * Runs a sensitivity adjustment on a built-in weight by sending one list-read command through the
 * SICS client and turning how that command ends into Result and TypeOfError. While the command
 * runs, each intermediate response goes to OnNewResponse, which maps the reported code to the
 * inherited State, so a view bound to State can follow the weight handling step by step. Result,
 * ResultString, TypeOfError and State all live in the base classes and are shared with them.
 * Switching to service mode is handled by the inherited EnsureModeAsync, not by this class.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment.InternalService
{
    /// <summary>
    /// Provides a base implementation of a sensitivity adjustment that requires the service mode of the instrument
    /// and uses a builtin sensitivity weight.
    /// </summary>
    public class InternalServiceSensitivityBaseAdjustment : ServiceSensitivityAdjustmentBase
    {
        #region Fields

        /// <summary>
        /// SICS interface.
        /// </summary>
        private readonly ISicsClient _sicsClient;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="InternalServiceSensitivityBaseAdjustment" />.
        /// </summary>
        /// <param name="sicsClient">The SICS client to use for address execution.</param>
        /// <param name="balance">The instrument to execute the sensitivity adjustment on.</param>
        /// <param name="balanceModeManager">The balance model manager.</param>
        public InternalServiceSensitivityBaseAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager) : base(balance, balanceModeManager)
        {
            // The base constructor has already run with balance and balanceModeManager by this
            // point, so only the SICS client is checked here.
            if (sicsClient == null)
            {
                throw new ArgumentNullException(nameof(sicsClient));
            }

            _sicsClient = sicsClient;
        }
        #endregion

        #region Execute

        /// <summary>
        /// Executes the adjustment of the instrument.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Async task to wait on.</returns>
        public override async Task Execute(CancellationToken cancellationToken)
        {
            // Do some initializations.
            Result = ExecutorResult.InProgress;
            // ResultString and TypeOfError are cleared so values from an earlier run don't remain;
            // nothing in this method sets ResultString again.
            ResultString = string.Empty;
            TypeOfError = EErrorType.None;

            try
            {
                // OnNewResponse is passed as the response callback, so State changes while
                // ExecuteAsync is still being awaited.
                var command = new ListReadCommand(_sicsClient, OnNewResponse, "XP0602");

                // 600000 ms is ten minutes, the longest the command may run.
                command.TimeoutMs = 600000;

                await command.ExecuteAsync(cancellationToken);

                // Passed is set only when ExecuteAsync completes without throwing.
                Result = ExecutorResult.Passed;
            }
            catch (CommandFailedException e)
            {
                // The failure code arrives in the exception message. Only "0" and "1" get their
                // own Result values (TimeOut and Cancel); "2" to "5" each set a specific
                // TypeOfError with NotPassed. For example, a message of "3" gives
                // AdjustmentNotAvailable and NotPassed.
                switch (e.Message)
                {
                    case "0":
                        TypeOfError = EErrorType.TimeOut;
                        Result = ExecutorResult.TimeOut;
                        break;

                    case "1":
                        TypeOfError = EErrorType.Cancel;
                        Result = ExecutorResult.Cancel;
                        break;

                    case "2":
                        TypeOfError = EErrorType.BuiltinWeightNotSupported;
                        Result = ExecutorResult.NotPassed;
                        break;

                    case "3":
                        TypeOfError = EErrorType.AdjustmentNotAvailable;
                        Result = ExecutorResult.NotPassed;
                        break;

                    case "4":
                        TypeOfError = EErrorType.CalibrationAdjustmentLoadError;
                        Result = ExecutorResult.NotPassed;
                        break;

                    case "5":
                        TypeOfError = EErrorType.Busy;
                        Result = ExecutorResult.NotPassed;
                        break;

                    default:
                        // A message with this prefix becomes the generic Failed error. Any other
                        // message throws out of Execute with Result still InProgress, as does any
                        // exception that is not a CommandFailedException.
                        if (e.Message.StartsWith("Command failed with status I"))
                        {
                            TypeOfError = EErrorType.Failed;
                            Result = ExecutorResult.NotPassed;
                        }
                        else
                        {
                            throw new ArgumentOutOfRangeException();
                        }
                        break;
                }
            }
        }
        #endregion

        #region Events

        protected override void OnNewResponse(IReadOnlyList<string> data)
        {
            // Single-element responses are skipped and leave State unchanged.
            if (data.Count == 1)
            {
                return;
            }

            // Only three-element responses are parsed; any other count throws
            // ResponseParsingException from the callback.
            if (data.Count != 3)
            {
                throw new ResponseParsingException();
            }

            string response = data[0];
            // The first element must be "B", otherwise the callback throws. The second element
            // selects the state, and the third is never read.
            switch (response)
            {
                case "B":
                    response = data[1];
                    switch (response)
                    {
                        case "0":
                            State = SensitivityAdjustmentState.AdjustmentProceeding;
                            break;

                        case "1":
                            State = SensitivityAdjustmentState.PushInternalWeight;
                            break;

                        case "2":
                        // Codes "2" and "4" both map to UnloadingInternalWeight.
                        case "4":
                            State = SensitivityAdjustmentState.UnloadingInternalWeight;
                            break;

                        case "3":
                            State = SensitivityAdjustmentState.LoadingInternalWeight;
                            break;

                        default:
                            // An unknown code in the second element leaves State as it was.
                            break;
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion
    }
}
