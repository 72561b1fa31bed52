/*
 * Linearity adjustment in which the method is read from the instrument rather than chosen in the
 * UI. Activation only sets AwaitingStart. RunAsync then switches the balance on, makes sure the
 * balance is in service mode while mapping mode-manager progress onto the activity state, and
 * reads the block 7 setting. It maps that setting to SelectedMethod and then hands over to the
 * base run. A failure to switch on does not stop the run. Errors while setting the mode or reading
 * the setting are rethrown wrapped with the instrument-busy text, while cancellation passes
 * through unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.Linearity.General
{
    public class GeneralLinearityAdjustmentActivity : LinearityBaseAdjustmentActivity
    {
        /// <summary>
        /// Source of the block 7 value that decides which linearity method the base run performs.
        /// </summary>
        private readonly IXp1700Command _xp1700Setting;

        public GeneralLinearityAdjustmentActivity(ILinearityAdjustment adjustment,
            ITestSpecificationProvider testSpecificationProvider, IBuiltInWeights builtInWeights, ICore core,
            IBalanceModeManager balanceModeManager, IRecordService recordService, IBalance balance, IXp1700Command xp1700Setting, IEventNotifier eventNotifier)
            : base(adjustment, testSpecificationProvider, builtInWeights, core, balanceModeManager, recordService, balance, eventNotifier)
        {
            if (xp1700Setting == null)
            {
                throw new ArgumentNullException(nameof(xp1700Setting));
            }
            _xp1700Setting = xp1700Setting;
        }

        /// <summary>
        /// Base activation logic is not invoked here; the override only resets the state and
        /// returns an already completed task.
        /// </summary>
        protected override Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            State = LinearityState.AwaitingStart;
            return Task.FromResult(0);
        }

        protected override async Task RunAsync(CancellationToken cancellationToken)
        {
            // Set before any instrument call, so the UI leaves AwaitingStart as soon as the run
            // begins.
            State = LinearityState.SettingsConfirmed;

            try
            {
                // Uses the activity's token source, not the cancellationToken parameter. A
                // connector fault publishes ConnectionRequiredEvent and any other exception is
                // ignored, so the run continues in both cases.
                await Balance.SwitchBalanceOnAsync(CancellationTokenSource.Token);
            }
            catch (ConnectorException)
            {
                EventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception)
            {
            }


            try
            {
                // The callback turns mode-manager progress into activity states:
                // SwitchingToServiceMode shows SwitchingMode, and every other reported state shows
                // AdjustmentProceeding.
                await BalanceModeManager.EnsureModeAsync(BalanceMode.Service, state =>
                {
                    //Add information about the balance mode to the activity just to update the instruction based on the state
                    State = state == BalanceModeManagerState.SwitchingToServiceMode
                        ? LinearityState.SwitchingMode
                        : LinearityState.AdjustmentProceeding;
                }, cancellationToken);

                // Must complete before the switch below, which reads Block7Setting as filled in by
                // this call.
                await _xp1700Setting.GetXp1700SettingBlock7(cancellationToken);

                // For example, a value of 2 selects ThreePointInternal, while 1, or any unlisted
                // value such as 5, selects ThreePointExternal.
                switch (_xp1700Setting.Block7Setting)
                {
                    case 0:
                        SelectedMethod = LinearityMethod.FivePointExternal;
                        break;

                    case 1:
                        SelectedMethod = LinearityMethod.ThreePointExternal;
                        break;
                    case 2:
                        SelectedMethod = LinearityMethod.ThreePointInternal;
                        break;
                    default:
                        SelectedMethod = LinearityMethod.ThreePointExternal;
                        break;
                }
            }
            catch (OperationCanceledException ex)
            {
                Logger.Error(ex);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // The original exception is kept as the inner exception, and the message is the
                // localized instrument-busy instruction.
                throw new Exception(Text.InstrumentBusyInstruction, ex);
            }

            // Reached only when the mode switch and the setting read succeed, so the base run
            // always starts with SelectedMethod set.
            await base.RunAsync(cancellationToken);
        }
    }
}
