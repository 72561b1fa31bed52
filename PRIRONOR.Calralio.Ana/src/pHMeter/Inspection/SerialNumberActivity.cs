/*
 * Drives the pH meter serial-number inspection step on top of the shared serial-number activity
 * base. On activation it reads the serial number currently stored on the device and proposes the
 * one held in the core context's DSM device entry. On finish it writes MainSerialNumber to the
 * device, creates a record and raises completion. Device failures become activity state: a
 * rejected command leaves it in Error with ExecutionFailed, and a connector failure also rethrows.
 * Editing the serial number while in Error returns the activity to Idle.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection;
using PRIRONOR.Calralio.Balance.Inspection;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Ana.pHMeter.Inspection
{
    public class SerialNumberActivity : SerialNumberBaseActivity
    {
        private IpHMeterDevice _device;

        public override string MainSerialNumber
        {
            get => base.MainSerialNumber;
            // Any assignment made while in Error clears ErrorState and returns to Idle, so the
            // view model's invalid-number warning goes away once the user edits the value.
            set
            {
                base.MainSerialNumber = value;

                if (State == SerialNumberState.Error)
                {
                    ErrorState = ErrorState.NoError;
                    State = SerialNumberState.Idle;
                }
            }
        }

        #region Constructor

        /// <summary>
        /// The device is required; the other dependencies are handed to the base constructor
        /// without being checked here.
        /// </summary>
        public SerialNumberActivity(ICore core, IBalance balance, IBalanceModeManager modeManager, IpHMeterDevice device, PRIRONOR.Calralio.Record.IRecordService recordService)
            : base(core, balance, modeManager, recordService)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            _device = device;
        }

        #endregion

        #region Methods

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Connector failures become ConnectionRequiredException, and any other failure except
            // ArgumentException is wrapped with the instrument-busy instruction text.
            try
            {
                // The device's current serial number is read first; the proposed value then comes
                // from the core context, not from the device.
                CurrentMainSerialNumber = await _device.GetSerialNumberAsync(cancellationToken);
            
                MainSerialNumber = _core.Context.DsmDevice.SerialNumber;
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (ArgumentException)
            {
                // Ignore argument errors
            }
            catch (Exception ex)
            {
                throw new Exception(Text.InstrumentBusyInstruction, ex);
            }
        }

        protected override Task SwitchBalanceMode(CancellationToken cancellationToken)
        {
            // Completes at once, so activation goes on without sending any command to the device.
            return Task.FromResult(0); // No Need to switch to baemode on device
        }

        private static Logger logger = new Logger();
        public override async Task Finish()
        {
            // Finish runs only from Idle or Error, so a call made while FinishingState or after
            // FinishState throws.
            if (State != SerialNumberState.Idle && State != SerialNumberState.Error)
            {
                throw new InvalidOperationException();
            }

            try
            {
                State = SerialNumberState.FinishingState;

                // The record is created only after the device has accepted the write.
                await _device.SetSerialNumberAsync(MainSerialNumber, CancellationTokenSource.Token);

                CreateRecord();

                // Result is set before the final state and the completed event, so handlers
                // already see success.
                Result = ExecutorResult.Success;

                State = SerialNumberState.FinishState;
                RaiseCompleted();
            }
            catch (CommandFailedException ex)
            {
                // A rejected write leaves the activity in Error without throwing; the user can
                // edit the number, which resets it to Idle, or call Finish again.
                logger.Error(ex.Message);
                ErrorState = ErrorState.ExecutionFailed;
                State = SerialNumberState.Error;
            }
            catch (ConnectorException ex)
            {
                logger.Error(ex.Message);
                ErrorState = ErrorState.ConnectionError;
                State = SerialNumberState.Error;
                // Only connection errors reach the caller, and only after the state has been set
                // to Error.
                throw;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                // ErrorState is not changed here, so it keeps whatever value it held before this
                // attempt.
                State = SerialNumberState.Error;
            }
        }

        #endregion
    }
}
