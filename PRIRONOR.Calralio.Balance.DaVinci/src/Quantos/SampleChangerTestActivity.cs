/*
 * Runs a checklist activity that drives the sample changer motors through a MotorDevicesCtrl and
 * records a pass, fail or not-applicable answer for one motor-test item. Each controller state
 * change arrives through MotorStateChanged and is mapped to MovingState and DeviceMessage in
 * OnMotorStateChanged. The checked option comes from that mapping (an error in a started test) or
 * from a change of ElapsedMovingTime. The manual move methods first clear elapsed time, the test
 * flag and all checks. Cancel and Finish both send every device home and drop the controller, and
 * CreateRecord writes the checked option names and the remark into a record.
 */
namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    using System.Linq;
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Calralio.Record;
    using Sics;
    using Activity.Checklist;
    using Properties;
    using System.Collections.Generic;
    using Style.Controls;

    public class SampleChangerTestActivity : ChecklistActivity
    {
        private MotorDevicesCtrl _motorDevicesCtrl;

        private readonly ISicsClient _sicsClient;
        private readonly IModularBalance _modularBalance;
        private readonly ICore _core;
        /// <summary>
        /// Set when MotorTestIsStarted changes and cleared by any change of ElapsedMovingTime;
        /// while true, writes to NewSampleChangerPos are ignored.
        /// </summary>
        private bool _testIsRunning;
        private readonly IRecordService _recordService;
        private readonly DaVinciBalanceState _daVinciBalanceState;
        private ChecklistItem[] _items;
        private string _deviceMessage;
        private int _newSampleChangerPos;
        private int _elapsedMovingTime;
        private bool _motorTestIsStarted;
        private MovingState _movingState;

        public override string Name => DaVinciText.Qs3FunctionTest;

        public SampleChangerTestActivity(IRecordService recordService, IModularBalance modularBalance, ISicsClient sicsClient,
            ICore core, DaVinciBalanceState daVinciBalanceState)
            : base(ChecklistActivityState.WaitForStart, recordService)
        {
            _sicsClient = sicsClient;
            _core = core;
            _modularBalance = modularBalance;
            _recordService = recordService;
            _daVinciBalanceState = daVinciBalanceState;

            // The controller gets the base class's CancellationTokenSource, and the subscription
            // routes every controller state change to OnMotorStateChanged.
            _motorDevicesCtrl = new MotorDevicesCtrl(sicsClient, _modularBalance, CancellationTokenSource);
            _motorDevicesCtrl.MotorStateChanged += OnMotorStateChanged;
        }

        /// <summary>
        /// Each read builds new option objects, so checking them has no effect on the options held
        /// by _items.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        private static IChecklistItemOption[] CreateOptions() =>
                        new IChecklistItemOption[]
                        {
                            new ChecklistItemOption { Name = Balance.Properties.Text.ChecklistResultPass, RelatedResult = ExecutorResult.Pass },
                            new ChecklistItemOption { Name = Balance.Properties.Text.ChecklistResultFail, RelatedResult = ExecutorResult.Fail },
                            new ChecklistItemOption { Name = Balance.Properties.Text.NA, RelatedResult = ExecutorResult.NotApplicable }
                        };

        protected override void OnReset()
        {
            // Rebuilding the single item with fresh options leaves every option unchecked before
            // the base reset runs.
            _items =
                new[]
                {
                    new ChecklistItem("A", "PerformTheMotorTest", "DaVinci:PerformTheMotorTest", CreateOptions(), true)
                };

            base.OnReset();
        }


        public override IEnumerable<IChecklistItem> Checklist => _items;

        public string DeviceMessage
        {
            get { return _deviceMessage; }
            set
            {
                _deviceMessage = value;
                RaisePropertyChanged(nameof(DeviceMessage));
            }
        }


        public int NewSampleChangerPos
        {
            get { return _newSampleChangerPos; }
            set
            {
                if (!_testIsRunning)
                {
                    _newSampleChangerPos = value;
                    RaisePropertyChanged(nameof(NewSampleChangerPos));
                }
            }
        }

        public int ElapsedMovingTime
        {
            get { return _elapsedMovingTime; }
            set
            {
                // Only a real change acts, and the two checks are independent. With MovingState
                // TestOkay, a value of 12 ticks Pass, while a value of 20 turns MovingState into
                // TestError and ticks Fail.
                if (ElapsedMovingTime != value)
                {
                    // Any change re-enables NewSampleChangerPos, even the reset to 0.
                    _testIsRunning = false;
                    _elapsedMovingTime = value;
                    if (MovingState == MovingState.TestOkay && ElapsedMovingTime <= 18)
                    {
                        SetResult(ExecutorResult.Pass);
                    }
                    if (MovingState == MovingState.TestError || ElapsedMovingTime > 18)
                    {
                        MovingState = MovingState.TestError;
                        SetResult(ExecutorResult.Fail);
                    }
                }
            }
        }

        public bool MotorTestIsStarted
        {
            get { return _motorTestIsStarted; }
            set
            {
                // Only a real change clears MovingState back to Ready and marks whether the test
                // is running.
                if (MotorTestIsStarted != value)
                {
                    _testIsRunning = value;
                    MovingState = MovingState.Ready;
                    _motorTestIsStarted = value;
                    RaisePropertyChanged(nameof(MotorTestIsStarted));
                }
            }
        }


        public MovingState MovingState
        {
            get { return _movingState; }
            set
            {
                if (value != _movingState)
                {
                    _movingState = value;
                    RaisePropertyChanged(nameof(MovingState));
                }
            }
        }

        private void OnMotorStateChanged(object sender, EventArgs e)
        {
            // Running and Ready map to test-specific states only while MotorTestIsStarted is true;
            // otherwise they map to plain Running and Ready.
            switch (_motorDevicesCtrl.MotorDevicesCtrlState)
            {
                case MotorDevicesCtrlState.Running:
                    DeviceMessage = "";
                    if (MotorTestIsStarted)
                    {
                        MovingState = MovingState.TestRunning;
                        break;
                    }
                    MovingState = MovingState.Running;
                    break;

                case MotorDevicesCtrlState.Ready:
                    DeviceMessage = "";
                    // A Ready event that arrives while TestOkay is showing ends the test. The flag
                    // is cleared, so the code below falls through to plain Ready. In a test run:
                    // Running gives TestRunning, the first Ready gives TestOkay, and the next
                    // Ready gives Ready.
                    if (MovingState == MovingState.TestOkay)
                    {
                        MotorTestIsStarted = false;
                        MovingState = MovingState.Ready;
                    }
                    if (MotorTestIsStarted)
                    {
                        MovingState = MovingState.TestOkay;
                        break;
                    }
                    MovingState = MovingState.Ready;
                    break;

                // Leaves DeviceMessage unchanged, unlike the other cases.
                case MotorDevicesCtrlState.VialRequested:
                    MovingState = MovingState.VialRequested;
                    break;

                case MotorDevicesCtrlState.Error:
                    DeviceMessage = _motorDevicesCtrl.DeviceMessage;
                    if (MotorTestIsStarted)
                    {
                        // The flag is cleared first because its setter resets MovingState to
                        // Ready. TestError is assigned afterwards so that it stays.
                        MotorTestIsStarted = false;
                        MovingState = MovingState.TestError;
                        SetResult(ExecutorResult.Fail);
                        break;
                    }
                    MovingState = MovingState.Error;
                    break;
            }
        }

        /// <summary>
        /// Tolerates null items and items without options.
        /// </summary>
        private void ResetCheckList()
        {
            foreach (var item in Checklist)
            {
                if (item?.Options != null)
                {
                    foreach (var option in item.Options)
                    {
                        option.IsChecked = false;
                    }
                }
            }
        }

        public async Task MoveLiftToHomePos()
        {
            ResetAllStatus();
            await _motorDevicesCtrl.MoveLiftToHomePos();
        }

        public async Task MoveLiftToSafePos()
        {
            ResetAllStatus();
            await _motorDevicesCtrl.MoveLiftToSafePos();
        }

        /// <summary>
        /// The flag stays false while the lift homes and vial 0 is fetched, so the Ready events
        /// from those moves map to Ready rather than TestOkay. Only the controller's MotorTest runs
        /// with the flag set.
        /// </summary>
        public async Task MotorTest()
        {
            MovingState = MovingState.Idle;
            ResetCheckList();
            MotorTestIsStarted = false;
            await MoveLiftToHomePos();
            await _motorDevicesCtrl.FetchVial(0);
            MotorTestIsStarted = true;
            await _motorDevicesCtrl.MotorTest();
        }

        /// <summary>
        /// Only ticks options and never clears any. Clearing is left to ResetCheckList and OnReset.
        /// </summary>
        private void SetResult(ExecutorResult result)
        {
            foreach (var item in Checklist)
            {
                if (item.Identifier == "PerformTheMotorTest")
                {
                    foreach (var option in item.Options)
                    {
                        if (option.RelatedResult == result)
                        {
                            option.IsChecked = true;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Unlike the other move methods, this leaves the status and checks untouched.
        /// </summary>
        public async Task MoveSampleChangerToPos(int newPos)
        {
            await _motorDevicesCtrl.MoveSampleChangerToPos(newPos);
        }

        public async Task FetchVial(int newPos)
        {
            ResetAllStatus();
            await _motorDevicesCtrl.FetchVial(newPos);
        }

        public async Task LockHead()
        {
            ResetAllStatus();
            await _motorDevicesCtrl.LockHead();
        }

        public async Task UnlockHead()
        {
            ResetAllStatus();
            await _motorDevicesCtrl.UnlockHead();
        }

        private void ResetAllStatus()
        {
            // ResetCheckList runs last. If elapsed time was nonzero while TestOkay was showing,
            // setting 0 ticks Pass, and the later reset clears that tick again.
            ElapsedMovingTime = 0;
            // If the flag was set, clearing it also returns MovingState to Ready.
            MotorTestIsStarted = false;
            ResetCheckList();
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Activation is refused with ConnectionRequiredException before the base activation
            // runs.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }
            await base.OnActivateAsync(cancellationToken);
        }

        protected override void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);

            var result = new FormattedResult();
            result.AppendTitle(new Title { Key = "Base:Results" });

            foreach (var item in Checklist)
            {
                if (item.Options.Any())
                {
                    // Every item with options needs a checked option here; otherwise First throws
                    // InvalidOperationException.
                    result.AppendParameter(new Parameter { Key = item.TextKey, Value = item.Options.First(option => option.IsChecked).Name });
                }
            }

            result.AppendParameter(new Parameter { Key = "Base:RemarksTitle", Value = Remark });

            // Passed by ref, so whatever result holds after this call is what gets appended.
            _daVinciBalanceState.AddI14ContentToRecord(ref result);

            _recordService.AppendPart(result);
            _recordService.FinishRecord(null);
        }

        protected override async Task OnCancelAsync()
        {
            // The aborted result is set before any device moves.
            Result = ExecutorResult.Aborted;

            if (_motorDevicesCtrl != null)
            {
                // Unsubscribing here stops the old controller's events from changing this
                // activity.
                _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
                _motorDevicesCtrl = null;
            }
            // The fresh controller is never subscribed, so homing during cancel does not touch
            // MovingState or the checklist.
            _motorDevicesCtrl = new MotorDevicesCtrl(_sicsClient, _modularBalance, CancellationTokenSource);

            await _motorDevicesCtrl.MoveAllDevicesToHome();
            _motorDevicesCtrl = null;

            await base.OnCancelAsync();
        }


        public override async Task Finish()
        {
            // State stays Finishing while the devices home. The handler is removed only
            // afterwards, so state events from homing still update MovingState.
            State = ChecklistActivityState.Finishing;
            await _motorDevicesCtrl.MoveAllDevicesToHome();
            _motorDevicesCtrl.MotorStateChanged -= OnMotorStateChanged;
            _motorDevicesCtrl = null;
            State = ChecklistActivityState.ReadyToFinish;

            await base.Finish();
        }
    }
}
