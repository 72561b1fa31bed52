/*
 * Runs a two-step activity that moves a dosing lift into a transport position, then writes a
 * record of the balance and closes the core connection. Activation checks the core connection,
 * attaches the motor-state handler once and captures the balance status at start. After activation
 * all motor devices are homed. Motor state events are turned into DeviceMessage and
 * DosingLiftState, which a view model observes. Each Proceed call moves the state forward: from
 * Ready it locks the head and moves the lift, and from ReadyToFinish it writes the record and
 * raises completion. Cancel replaces the motor controller and homes all devices without the state
 * handler attached.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    public class TransportPreparationActivity : BaseActivity
    {
        /// <summary>
        /// Not readonly because OnCancelAsync swaps in a new controller.
        /// </summary>
        private MotorDevicesCtrl _motorDevicesCtrl;

        private readonly ISicsClient _sicsClient;
        private readonly IModularBalance _modularBalance;
        private readonly ICore _core;

        private string _deviceMessage;
        private readonly IRecordService _recordService;
        /// <summary>
        /// Captured in OnActivateAsync and appended first in CreateRecord, so the record holds the
        /// balance status from the moment of activation.
        /// </summary>
        private NamedRecordPart _balanceStartStatus;
        private readonly DaVinciBalanceState _daVinciBalanceState;

        public string DeviceMessage
        {
            get => _deviceMessage;
            set
            {
                _deviceMessage = value;
                RaisePropertyChanged(nameof(DeviceMessage));
            }
        }

        private DosingLiftState _dosingLiftState;
        public DosingLiftState DosingLiftState
        {
            get => _dosingLiftState;
            set
            {
                _dosingLiftState = value;
                RaisePropertyChanged(nameof(DosingLiftState));
            }
        }

        public override string Name => DaVinciText.TransportPreparation;

        public TransportPreparationActivity(IRecordService recordService, IModularBalance modularBalance, ISicsClient sicsClient, ICore core, DaVinciBalanceState daVinciBalanceState)
        {
            _core = core;
            _sicsClient = sicsClient;
            _modularBalance = modularBalance;
            _recordService = recordService;
            _daVinciBalanceState = daVinciBalanceState;

            // The controller shares this activity's CancellationTokenSource. The handler attached
            // here is removed and re-added in OnActivateAsync, so it ends up attached only once.
            _motorDevicesCtrl = new MotorDevicesCtrl(sicsClient, _modularBalance, CancellationTokenSource);
            _motorDevicesCtrl.MotorStateChanged += OnMotorStateChanged;
        }

        /// <summary>
        /// Runs on every controller state change. Only Running, Ready and Error touch
        /// DeviceMessage, and each sets it before DosingLiftState. The view model refreshes on the
        /// DosingLiftState notification, so it then reads the message that was just set.
        /// </summary>
        private void OnMotorStateChanged(object sender, EventArgs e)
        {
            
            switch (_motorDevicesCtrl.MotorDevicesCtrlState)
            {
                case MotorDevicesCtrlState.Running:
                    DeviceMessage = "";
                    DosingLiftState = DosingLiftState.RunningState;
                    break;
                case MotorDevicesCtrlState.Ready:
                    DeviceMessage = "";
                    DosingLiftState = DosingLiftState.ReadyState;
                    break;
                case MotorDevicesCtrlState.Error:
                    DeviceMessage = _motorDevicesCtrl.DeviceMessage;
                    DosingLiftState = DosingLiftState.ErrorState;
                    break;
                // The vial cases set ErrorState but keep the previous DeviceMessage, which may be
                // empty.
                case MotorDevicesCtrlState.VialNotAllowed:
                    DosingLiftState = DosingLiftState.ErrorState;
                    break;
                case MotorDevicesCtrlState.VialRequested:
                    DosingLiftState = DosingLiftState.ErrorState;
                    break;
                // Test states and WrongParameter leave both properties unchanged.
                case MotorDevicesCtrlState.TestRunning:
                case MotorDevicesCtrlState.TestPassed:
                case MotorDevicesCtrlState.TestFailed:
                case MotorDevicesCtrlState.WrongParameter:
                    break;
            }
        }

        /// <summary>
        /// The head is locked before the relative lift move is sent.
        /// </summary>
        public async Task MoveLiftTransportPos()
        {
            await _motorDevicesCtrl.LockHead();
            await _motorDevicesCtrl.MoveDosingLiftToRelativePosition("18");
        }

        /// <summary>
        /// The old controller's handler is detached before it is replaced. The new controller is
        /// never subscribed, so homing during cancel does not change DosingLiftState.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            Result = ExecutorResult.Canceled;
            _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
            _motorDevicesCtrl = new MotorDevicesCtrl(_sicsClient, _modularBalance, CancellationTokenSource);
            await _motorDevicesCtrl.MoveAllDevicesToHome();
            await base.OnCancelAsync();
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // State events raised while homing reach OnMotorStateChanged through the subscription
            // made in OnActivateAsync.
            await _motorDevicesCtrl.MoveAllDevicesToHome();
            await base.OnActivatedAsync(cancellationToken);
        }
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Throws before any subscription or balance query takes place.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }
            // Removing first is a no-op when the handler is absent. It keeps repeated activations,
            // and the constructor's own subscription, from stacking duplicate handlers.
            _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
            _motorDevicesCtrl.MotorStateChanged += OnMotorStateChanged;
            _balanceStartStatus = await RecordHelper
                .GetBalanceStatusAtStartAsync(_modularBalance, cancellationToken);
            await base.OnActivateAsync(cancellationToken);
        }


        /// <summary>
        /// A state machine driven by the Next/Finish button. The first call from ReadyState moves
        /// the lift and sets ReadyToFinishState. The second call sets FinishedState before awaiting
        /// Finish, so the view changes while the record is written. Any other state throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public async Task Proceed()
        {
            switch (DosingLiftState)
            {
                case DosingLiftState.ReadyState:
                    await MoveLiftTransportPos();
                    DosingLiftState = DosingLiftState.ReadyToFinishState;
                    break;
                case DosingLiftState.ReadyToFinishState:
                    DosingLiftState = DosingLiftState.FinishedState;
                    await Finish();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Any failure while the record parts are gathered is swallowed. FinishRecord and the
        /// connection close still run, and exceptions from those two propagate.
        /// </summary>
        private async Task CreateRecord(CancellationToken cancellationToken)
        {
            try
            {
                _recordService.StartRecord(GetType().FullName);
                _recordService.AddConversionDictionary(RecordHelper.ConversionDictionary);
                _recordService.AppendPart(_balanceStartStatus);

                object endStatus = await RecordHelper.GetBalanceStatusAtEndAsync(_modularBalance, cancellationToken);
                _recordService.AppendPart(endStatus);

                var formattedResult = new FormattedResult();
                var testResult = new TranslatableParameter()
                {
                    Key = @"Balance:TestResult",
                    Value = Balance.Properties.Text.TestResultPassed,
                };
                formattedResult.AppendParameter(testResult);
                // Passed by ref, so the call may replace the instance, and the reference it leaves
                // behind is what gets appended.
                _daVinciBalanceState.AddI14ContentToRecord(ref formattedResult);
                _recordService.AppendPart(formattedResult);
            }
            catch
            {
                // do not care
            }
            _recordService.FinishRecord();

            // after record
            await _core.Connection.CloseAsync(cancellationToken);
        }

        /// <summary>
        /// The record is written before the handler is detached and completion is raised.
        /// </summary>
        public async Task Finish()
        {
            await CreateRecord(CancellationTokenSource.Token);
            _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
            RaiseCompleted();
        }

        protected override void OnDeactivate()
        {
            // Detaching here stops controller events from changing state while the activity is
            // inactive.
            _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
            base.OnDeactivate();
        }
    }
}
