/*
 * Reads the balance's current serial number when the activity activates and takes the target
 * number from the core context's DSM device. Finish then writes whatever MainSerialNumber holds to
 * the balance as the bridge serial number, restarts the balance and stores a record. State moves
 * from Waiting or MeasuringError, through WritingSerialNumber, to SerialNumberWritten, and any
 * failure along the way returns it to MeasuringError.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.Inspections.SerialNumber
{
    public class SerialNumberActivity : SerialNumberBaseActivity
    {
        public SerialNumberActivity(ICore core, IBalance balance, IBalanceModeManager modeManager, IRecordService recordService)
            : base(core, balance, modeManager, recordService)
        {
        }

        #region Methods

        /// <summary>
        /// Connector failures become ConnectionRequiredException, and any other failure is rethrown
        /// with the instrument-busy text as its message. An ArgumentException ends activation
        /// without error, and a property not yet assigned keeps its previous value.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The cast to IDevice reaches the serial number read. If the balance does not
                // implement IDevice, the InvalidCastException lands in the general catch and is
                // wrapped.
                var serialNumber = await ((IDevice)_balance).GetSerialNumberAsync(cancellationToken);
                CurrentMainSerialNumber = serialNumber;
                MainSerialNumber = _core.Context.DsmDevice.SerialNumber;
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (ArgumentException)
            {
            }
            catch (Exception exception)
            {
                throw new Exception(Text.InstrumentBusyInstruction, exception);
            }
        }

        /// <summary>
        /// Only Waiting and MeasuringError are accepted, so the write can be retried after a
        /// failure. CurrentTask holds whichever step is running, and each step is awaited before
        /// the next one starts.
        /// </summary>
        public override async Task Finish()
        {
            if (State != SerialNumberState.Waiting && State != SerialNumberState.MeasuringError)
                throw new InvalidOperationException();
            try
            {
                await SwitchBalanceMode(CancellationTokenSource.Token);
                State = SerialNumberState.WritingSerialNumber;
                CurrentTask = ((IModularBalance)_balance).SetBridgeSerialNumberAsync(MainSerialNumber, CancellationTokenSource.Token);
                await CurrentTask;
                CurrentTask = _balance.RestartAsync(CancellationTokenSource.Token, false);
                await CurrentTask;
                // The record is created only after both the write and the restart have completed.
                CreateRecord();
                Result = ExecutorResult.Succeeded;
                State = SerialNumberState.SerialNumberWritten;
                RaiseCompleted();
            }
            catch (ConnectorException exception)
            {
                BaseLogger.Error(exception.Message);
                ErrorState = ErrorState.ConfigurationRequired;
                State = SerialNumberState.MeasuringError;
                throw;
            }
            catch (Exception exception)
            {
                BaseLogger.Error(exception.Message);
                State = SerialNumberState.MeasuringError;
            }
        }

        /// <summary>
        /// Reports unsaved data while the activity is mid-process or in error, or when the context
        /// serial number differs from MainSerialNumber. For example, in Waiting with equal numbers
        /// it is false.
        /// </summary>
        public override bool HasUnsavedData => (State != SerialNumberState.Waiting && State != SerialNumberState.SerialNumberWritten) || _core.Context.DsmDevice.SerialNumber != MainSerialNumber;

        /// <summary>
        /// Stores one record, named by this type's full name, holding a title and the bridge serial
        /// number.
        /// </summary>
        protected override void CreateRecord()
        {
            var formattedResult = new FormattedResult();
            formattedResult.AppendTitle(new Title
            {
                Key = "Balance:SerialNumberTitle"
            });
            formattedResult.AppendParameter(new Parameter
            {
                Key = "Balance:BridgeSerialNumber",
                Value = MainSerialNumber
            });
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(formattedResult);
            _recordService.FinishRecord(null);
        }

        #endregion Methods
    }
}
