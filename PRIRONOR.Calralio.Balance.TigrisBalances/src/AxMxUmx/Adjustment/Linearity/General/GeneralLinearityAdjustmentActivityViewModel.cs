/*
 * View model for the linearity adjustment activity. It hides the instruction when the activity has
 * completed with an Unknown result, and it turns Proceed into a start or a finish depending on the
 * activity state. Errors from Proceed are reported through the event notifier instead of being
 * thrown.
 */
using System;
using System.Windows;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Linearity;
using PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Linearity.General;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Linearity.General
{
    /// <summary>
    /// View model of linearity adjustment activity.
    /// </summary>
    public class GeneralLinearityAdjustmentActivityViewModel : PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Linearity.General.GeneralLinearityAdjustmentActivityViewModel
    {
        private readonly IEventNotifier _eventNotifier;
        
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// The base constructor receives eventNotifier before this null check runs.
        /// </summary>
        public GeneralLinearityAdjustmentActivityViewModel(GeneralLinearityAdjustmentActivity activity, IEventNotifier eventNotifier) : base(activity, eventNotifier)
        {
            if (eventNotifier == null)
            {
                throw new ArgumentNullException(nameof(eventNotifier));
            }

            _eventNotifier = eventNotifier;
        }

        /// <summary>
        /// Completed with an Unknown result is the state the activity sets after a
        /// LogicErrorException; no instruction is shown then.
        /// </summary>
        public override Instruction Instruction
        {
            get 
            {
                if (Activity.State == LinearityState.Completed)
                {
                    if (Activity.Result == Calralio.ExecutorResult.Unknown)
                    {
                        return null;
                    }
                    else
                    {
                        return base.Instruction;
                    }
                }
                return base.Instruction;
            }
        }

        /// <summary>
        /// This is async void, so every exception must be handled here. Wait starts the activity,
        /// AdjustmentRequestStop finishes it, and other states do nothing; cancellation is ignored
        /// silently.
        /// </summary>
        protected override async void Proceed()
        {
            try
            {
                if (Activity.State == LinearityState.Wait)
                {
                    await Activity.StartAsync();
                }
                else if (Activity.State == LinearityState.AdjustmentRequestStop)
                {
                    Activity.Finish();
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (ConnectorException exception)
            {
                // Connector failures ask for a connection instead of showing a general error.
                _eventNotifier.Publish(new ConnectionRequiredEvent());

                Logger.Error(exception);
            }
            catch (Exception exception)
            {
                Logger.Error(exception);

                _eventNotifier.Publish(new ErrorEvent() { RelatedException = exception });
            }
        }
    }
}
