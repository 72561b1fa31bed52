/*
 * Adapts the shared standard adjustment view model to this family's activity. The override shows
 * measurements and an adjustment-proceeding instruction while the activity executes. The Proceed
 * override starts the activity from settings confirmation or from an error, resetting modified
 * settings in the error case, and finishes it once completed. Connector failures request a
 * connection, and other failures are logged and published unless the activity is already
 * cancelled.
 */
using System;
using PRIRONOR.Calralio.Balance.Adjustment.Standard;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Standard
{
    public class StandardAdjustmentActivityViewModel : Calralio.Balance.TigrisBalances.Adjustment.Standard.StandardAdjustmentActivityViewModel
    {
        private readonly StandardAdjustmentActivity _activity;
        /// <summary>
        /// A single static logger is shared by all instances and used by Proceed's handlers.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        public StandardAdjustmentActivityViewModel(StandardAdjustmentActivity activity, IEventNotifier eventNotifier) : base(activity, eventNotifier)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }
            _activity = activity;
        }
       
        /// <summary>
        /// Adds the AdjustmentProceeding state to whatever the base already shows measurements for.
        /// </summary>
        public override bool MeasurementVisible => base.MeasurementVisible || _activity.State == StandardAdjustmentState.AdjustmentProceeding;

        public override Instruction Instruction
        {
            get
            {
                // Both in-progress states map to one instruction; every other state falls back to
                // the base instruction.
                if (_activity.State == StandardAdjustmentState.AdjustmentProceeding || _activity.State == StandardAdjustmentState.ExecutionProceeding)
                {
                    return new Instruction(Text.AdjustmentProceeding);
                }

                return base.Instruction;
            }
        }

        /// <summary>
        /// As an async void method, nothing can await it, so every failure must be caught and
        /// handled here.
        /// </summary>
        protected override async void Proceed()
        {
            try
            {
                // Confirming the settings starts the run; the return keeps the later state checks
                // from acting in the same call.
                if (_activity.State == StandardAdjustmentState.AwaitingSettingsConfirmation)
                {
                    await _activity.StartAsync();
                    return;
                }

                if (_activity.State == StandardAdjustmentState.Error)
                {
                    // Model values are restored only when the settings were modified, and the run
                    // is then restarted.
                    if (_activity.Settings.HasModifications)
                    {
                        ResetToModelValues();
                    }

                    await _activity.StartAsync();
                    return;
                }

                // A completed activity is finished. Other states, such as execution in progress,
                // do nothing.
                if (_activity.State == StandardAdjustmentState.Completed)
                {
                    _activity.Finish();
                }
            }
            catch (ConnectorException ce)
            {
                // Connector failures publish a connection-required event and are logged.
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ce);
            }
            catch (OperationCanceledException oce)
            {
                // A cancellation is expected once the activity is Cancelled, so it is neither
                // logged nor published then.
                if (_activity.State != StandardAdjustmentState.Cancelled)
                {
                    Logger.Error(oce);
                    _eventNotifier.Publish(new ErrorEvent { RelatedException = oce });
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                // Other exceptions are logged every time, but an error event is published only
                // when the activity is not Cancelled.
                if (_activity.State != StandardAdjustmentState.Cancelled)
                {
                    _eventNotifier.Publish(new ErrorEvent { RelatedException = e });
                }
            }
        }
    }
}
