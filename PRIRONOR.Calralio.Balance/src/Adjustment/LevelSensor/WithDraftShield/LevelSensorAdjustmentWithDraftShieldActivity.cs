/*
 * Level-sensor adjustment for balances with draft shield doors: it runs the base activation and
 * then opens every door, and it closes every door before running the base deactivation. Failures
 * while opening are sorted by type. A connector fault publishes ConnectionRequiredEvent and ends
 * the activity if the core is disconnected. Cancellation is logged and rethrown, and any other
 * error is logged and shown as the InstrumentBusy state. The view and view model for this variant
 * add nothing over the shared level-sensor base classes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.LevelSensor;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.Adjustment.LevelSensor.WithDraftShield
{
    public class LevelSensorAdjustmentWithDraftShieldActivity : LevelSensorAdjustmentBaseActivity
    {
        /// <summary>
        /// Static, so one logger instance serves every activity of this type.
        /// </summary>
        private static readonly ILogger Logger = new Logger();
        private readonly ICore _core;
        private readonly IDraftShieldDoors _draftShieldDoors;
        /// <summary>
        /// Kept here for the catch block in OnActivatedAsync.
        /// </summary>
        private readonly IEventNotifier EventNotifier;

        public override string Name => Text.LevelSensorAdjustmentTitle;

        public LevelSensorAdjustmentWithDraftShieldActivity(ICore core, IBalance balance, IBalanceModeManager modeManager, IRecordService recordService, IEventNotifier eventNotifier, IDraftShieldDoors draftShieldDoors) 
            : base(core, balance, modeManager, recordService, eventNotifier)
        {
            // Only this dependency is checked here; the others are passed to the base constructor
            // as received.
            if (draftShieldDoors == null)
            {
                throw new ArgumentNullException(nameof(draftShieldDoors));
            }
            _core = core;
            _draftShieldDoors = draftShieldDoors;
            EventNotifier = eventNotifier;
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // Base activation finishes first, so the doors open only once it has completed without
            // throwing.
            await base.OnActivatedAsync(cancellationToken);
            try
            {
                await _draftShieldDoors.Open(DraftShieldDoor.All, cancellationToken);
            }
            catch (Connector.ConnectorException)
            {
                EventNotifier.Publish(new ConnectionRequiredEvent());
                // The activity completes only when the core reports Disconnected; otherwise it
                // stays active after the event is published.
                if (_core.CoreState == CoreState.Disconnected)
                {
                    RaiseCompleted();
                }
            }
            catch (OperationCanceledException ex)
            {
                Logger.Error(ex);
                // Rethrown so that cancellation still reaches the caller, unlike the other
                // failures, which are handled here.
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // The error is not rethrown; the activity stays active and reports the instrument
                // as busy.
                State = LevelSensorAdjustmentState.InstrumentBusy;
            }
        }


        /// <summary>
        /// Being async void, this returns to its caller at the first await, and base.OnDeactivate
        /// runs only after the close attempt has finished.
        /// </summary>
        protected override async void OnDeactivate()
        {
            try
            {
                // Uses the activity's own token source rather than a parameter; any exception,
                // including cancellation, is logged and swallowed so the base deactivation below
                // still runs.
                await _draftShieldDoors.Close(DraftShieldDoor.All, CancellationTokenSource.Token);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            base.OnDeactivate();
        }
    }
}
