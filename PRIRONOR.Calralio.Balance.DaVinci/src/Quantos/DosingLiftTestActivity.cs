/*
 * Runs a single-item checklist in which the user drives a dosing lift and a head lock through a
 * MotorDevicesCtrl, then records pass, fail or not applicable. OnMotorStateChanged turns the
 * controller's state into DeviceMessage and DosingLiftMovingState, and both raise PropertyChanged
 * so a view model can follow. The handler is removed and re-added on activation, and removed again
 * on finish, deactivation and cancel. Activation needs a usable core, and MoveAllDevicesToHome
 * runs after activation, on finish and on cancel. Cancelling marks the result IncorrectlyExecuted
 * and swaps in a new controller that is not subscribed.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    public class DosingLiftTestActivity : ChecklistActivity

    {
        /// <summary>
        /// Not readonly because OnCancelAsync replaces the controller; every call below uses
        /// whichever instance is current.
        /// </summary>
        private MotorDevicesCtrl _motorDevicesCtrl;
        private readonly ISicsClient _sicsClient;
        private readonly IModularBalance _modularBalance;
        private readonly ICore _core;
        private ChecklistItem[] _items;
        private string _deviceMessage;
        private DosingLiftMovingState _dosingLiftMovingState;
        /// <summary>
        /// Builds a new options array on each read, so callers never share an instance.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions { get { return CreateOptions(); } }

        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption {Name = Text.ChecklistResultPass, RelatedResult = ExecutorResult.Success},
                new ChecklistItemOption {Name = Text.ChecklistResultFail, RelatedResult = ExecutorResult.Failed},
                new ChecklistItemOption { Name = Text.NA, RelatedResult = ExecutorResult.Undefined },
            };
        }

        

        public override IEnumerable<IChecklistItem> Checklist { get { return _items; } }

        public string DeviceMessage
        {
            get { return _deviceMessage; }
            set
            {
                _deviceMessage = value;
                RaisePropertyChanged(nameof(DeviceMessage));
            }
        }

        public DosingLiftMovingState DosingLiftMovingState
        {
            get { return _dosingLiftMovingState; }
            set
            {
                _dosingLiftMovingState = value;
                RaisePropertyChanged(nameof(DosingLiftMovingState));
            }
        }

        protected override void OnReset()
        {
            // Rebuilds the single item before the base reset, so Checklist shows a fresh item with
            // its own options array after each reset.
            _items = new[]{
                new ChecklistItem("A", "PerformTheDosingliftTest", "DaVinci:DosingLiftTestResultIs", CreateOptions(), true)
            };
            base.OnReset();
        }

        public override string Name { get { return DaVinciText.DosingLiftTest; } }

        public DosingLiftTestActivity(IRecordService recordService, IModularBalance modularBalance, ISicsClient sicsClient, ICore core) : base(ChecklistActivityState.Information, recordService)
        {
            _core = core;
            _sicsClient = sicsClient;
            _modularBalance = modularBalance;
            // Shares the base class's CancellationTokenSource, so cancelling the activity also
            // reaches the controller's moves.
            _motorDevicesCtrl = new MotorDevicesCtrl(sicsClient, _modularBalance, CancellationTokenSource);
            // Subscribed here and again in OnActivateAsync; removing first there keeps the handler
            // attached only once.
            _motorDevicesCtrl.MotorStateChanged += OnMotorStateChanged;
        }

        private void OnMotorStateChanged(object sender, EventArgs e)
        {
            // Running and Ready clear the device message, and Error copies the controller's
            // message. The two vial states keep whatever message was there before, and any other
            // state changes nothing.
            switch (_motorDevicesCtrl.MotorDevicesCtrlState)
            {
                case MotorDevicesCtrlState.Running:
                    {
                        DeviceMessage = "";
                        DosingLiftMovingState = DosingLiftMovingState.Running;
                        break;
                    }
                case MotorDevicesCtrlState.Ready:
                    {
                        DeviceMessage = "";
                        DosingLiftMovingState = DosingLiftMovingState.Ready;
                        break;
                    }
                case MotorDevicesCtrlState.VialRequested:
                    {
                        DosingLiftMovingState = DosingLiftMovingState.VialRequested;
                        break;
                    }
                case MotorDevicesCtrlState.VialNotAllowed:
                    {
                        DosingLiftMovingState = DosingLiftMovingState.VialNotAllowed;
                        break;
                    }
                case MotorDevicesCtrlState.Error: // print deviceMessage on Screen
                    {
                        DeviceMessage = _motorDevicesCtrl.DeviceMessage;
                        DosingLiftMovingState = DosingLiftMovingState.Error;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

        }

        /// <summary>
        /// Each move or lock method just awaits the current controller; state changes come back
        /// through OnMotorStateChanged.
        /// </summary>
        public async Task MoveLiftToHomePos()
        {
            await _motorDevicesCtrl.MoveLiftToHomePos();
        }

        public async Task MoveLiftToDosePos()
        {
            await _motorDevicesCtrl.MoveLiftToDosePos();
        }

        public async Task MoveLiftToLowestPos()
        {
            await _motorDevicesCtrl.MoveLiftToLowestPos();
        }

        public async Task MoveLiftToSafePos()
        {
            await _motorDevicesCtrl.MoveLiftToSafePos();
        }

        public async Task LockHead()
        {
            await _motorDevicesCtrl.LockHead();
        }

        public async Task UnlockHead()
        {
            await _motorDevicesCtrl.UnlockHead();
        }

        protected override async Task OnCancelAsync()
        {
            // Set before teardown so the recorded result is already IncorrectlyExecuted while the
            // devices return home.
            Result = ExecutorResult.IncorrectlyExecuted;
            _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
            // The replacement controller is not subscribed, so its state changes are ignored until
            // OnActivateAsync attaches the handler to it.
            _motorDevicesCtrl = new MotorDevicesCtrl(_sicsClient, _modularBalance, CancellationTokenSource);
            await _motorDevicesCtrl.MoveAllDevicesToHome();
            await base.OnCancelAsync();
        }

        protected override async Task OnActivatedAsync(System.Threading.CancellationToken cancellationToken)
        {
            // Homing is awaited before the base activation completes, so the test starts from the
            // home position.
            await _motorDevicesCtrl.MoveAllDevicesToHome();
            await base.OnActivatedAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            // Throws before touching the handler, so an activation that fails here leaves the
            // subscriptions as they were.
            if (_core.CoreState != CoreState.Usable)
                throw new ConnectionRequiredException();
            _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
            _motorDevicesCtrl.MotorStateChanged += OnMotorStateChanged;
            await base.OnActivateAsync(cancellationToken);
        }

        public override async Task Finish()
        {
            // Homing is awaited before unsubscribing, so state changes from this last move still
            // update the lift state.
            await _motorDevicesCtrl.MoveAllDevicesToHome();
            _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
            await base.Finish();
        }

        protected override void OnDeactivate()
        {
            _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
            base.OnDeactivate();
        }


    }
}
