/*
 * Exposes a valve test activity to a WPF view by reading its valve state, valve flags and result
 * and error lists straight from the activity. It builds the instruction text from the valve test
 * state first and the checklist state second. Each valve open or close operation and the mechanics
 * reset are wrapped in Prism commands. Whenever the activity raises PropertyChanged, the handler
 * re-raises Instruction, the valve flags and related properties and re-evaluates every command, so
 * the view follows the activity.
 */
using System;
using System.Windows;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using Prism.Commands;
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PxManTests.PxManValveTest
{
    public class PxManValveTestActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// All state lives in the activity and this class caches nothing, so each getter below
        /// returns whatever the activity holds at the moment the view reads it.
        /// </summary>
        private readonly PxManValveTestActivity _activity;

        /// <summary>
        /// Uses CanProceed as its can-execute check, which tests the same two valve states as
        /// CanDo.
        /// </summary>
        public DelegateCommand ResetMechanicsAsyncCommand { get; }

        public DelegateCommand OpenSampleValve1AsyncCommand { get; }
        public DelegateCommand OpenSampleValve2AsyncCommand { get; }
        public DelegateCommand OpenWasteValveAsyncCommand { get; }
        public DelegateCommand OpenRinseValve1AsyncCommand { get; }
        public DelegateCommand OpenRinseValve2AsyncCommand { get; }
        public DelegateCommand OpenRinseValve3AsyncCommand { get; }
        public DelegateCommand OpenDryValveAsyncCommand { get; }
        public DelegateCommand OpenRinseDryValveAsyncCommand { get; }

        public DelegateCommand CloseSampleValve1AsyncCommand { get; }
        public DelegateCommand CloseSampleValve2AsyncCommand { get; }
        public DelegateCommand CloseWasteValveAsyncCommand { get; }
        public DelegateCommand CloseRinseValve1AsyncCommand { get; }
        public DelegateCommand CloseRinseValve2AsyncCommand { get; }
        public DelegateCommand CloseRinseValve3AsyncCommand { get; }
        public DelegateCommand CloseDryValveAsyncCommand { get; }
        public DelegateCommand CloseRinseDryValveAsyncCommand { get; }

        /// <summary>
        /// This single value decides both which instruction is shown and whether the valve, reset
        /// and proceed commands are enabled.
        /// </summary>
        public PxManValveState ActPxManValveState => _activity.ActPxManValveState;

        public ObservableCollection<IDrabeBexTestStepResult> ResultsList => _activity.ResultsList;
        public ObservableCollection<IDrabeBexTestError> ErrorList => _activity.ErrorList;

        /// <summary>
        /// Kept private because it is only used to build the failure instruction text.
        /// </summary>
        private string DeviceMessage => _activity.DeviceMessage;

        public bool ValveStatusSample1 => _activity.ValveStatusSample1;
        public bool ValveStatusSample2 => _activity.ValveStatusSample2;
        public bool ValveStatusWaste => _activity.ValveStatusWaste;
        public bool ValveStatusRinse1 => _activity.ValveStatusRinse1;
        public bool ValveStatusRinse2 => _activity.ValveStatusRinse2;
        public bool ValveStatusRinse3 => _activity.ValveStatusRinse3;
        public bool ValveStatusDry => _activity.ValveStatusDry;
        public bool ValveStatusRinseDry => _activity.ValveStatusRinseDry;

        public override Style.Controls.Instruction Instruction
        {
            get
            {
                // The valve test state takes precedence. Reset, failed and running each return at
                // once, while ReadyState and any other valve state fall through to the checklist
                // switch below.
                switch (ActPxManValveState)
                {
                    case PxManValveState.ResetMechanicsState:
                        return new Style.Controls.Instruction(DrabeBexText
                                .ResetMechanics,
                            DrabeBexText
                                .PleaseWait);

                    case PxManValveState.ValveTestFailedState:
                        // The device message is put on its own line and wrapped in quotes. For
                        // example, a message of Timeout shows as the MessageFromDevice text, a
                        // carriage return, then "Timeout" in quotes. The Failure character marks
                        // the instruction as an error.
                        return new Style.Controls.Instruction(DrabeBexText
                                .MessageFromDevice +
                                "\r\"" +
                                DeviceMessage + "\"",
                            DrabeBexText
                                .ClickAnyControlToContinue,
                            Style.Controls.InstructionCharacter.Failure);

                    case PxManValveState.ValveTestRunningState:
                        return new Style.Controls.Instruction(DrabeBexText
                                .PleaseWait + "\n\n",
                            string.Empty);
                }

                // Only three checklist states produce an instruction here, and all three share the
                // same manual valve test text.
                switch (_activity.State)
                {
                    case ChecklistActivityState.WaitForAutoValveTestResult:
                    case ChecklistActivityState.ShowAutoValveTestResult:
                    case ChecklistActivityState.CheckTestResult:
                        return new Style.Controls.Instruction(DrabeBexText
                                .ManualValveTestInstruction,
                            DrabeBexText
                                .ClickFinishToEndTheTask);


                }

                // Any other combination throws from the getter, and a binding reads this getter on
                // every Instruction change. A new valve or checklist state that can occur while
                // the view is shown therefore needs a case above.
                throw new ArgumentOutOfRangeException();
            }

        }

        public PxManValveTestActivityViewModel(PxManValveTestActivity activity) : base(activity)
        {
            _activity = activity;
            // The handler ignores which property changed, so any activity change refreshes the
            // whole view.
            _activity.PropertyChanged += _activity_PropertyChanged;

            // The async lambda runs as async void, so Execute returns at the first await and the
            // command does not track completion. Disabling the button during the reset relies on
            // the activity changing its valve state and raising PropertyChanged.
            ResetMechanicsAsyncCommand =
                new DelegateCommand(async () => { await _activity.ResetMechanicsAsync(); }, CanProceed);

            // Each command forwards to the matching activity method. All sixteen valve commands
            // share CanDo, so they are enabled and disabled together.
            OpenSampleValve1AsyncCommand = new DelegateCommand(async () => { await _activity.OpenSampleValve1Async(); }, CanDo);
            OpenSampleValve2AsyncCommand = new DelegateCommand(async () => { await _activity.OpenSampleValve2Async(); }, CanDo);
            OpenWasteValveAsyncCommand = new DelegateCommand(async () => { await _activity.OpenWasteValveAsync(); }, CanDo);
            OpenRinseValve1AsyncCommand = new DelegateCommand(async () => { await _activity.OpenRinseValve1Async(); }, CanDo);
            OpenRinseValve2AsyncCommand = new DelegateCommand(async () => { await _activity.OpenRinseValve2Async(); }, CanDo);
            OpenRinseValve3AsyncCommand = new DelegateCommand(async () => { await _activity.OpenRinseValve3Async(); }, CanDo);
            OpenDryValveAsyncCommand = new DelegateCommand(async () => { await _activity.OpenDryValveAsync(); }, CanDo);
            OpenRinseDryValveAsyncCommand = new DelegateCommand(async () => { await _activity.OpenRinseDryValveAsync(); }, CanDo);

            CloseSampleValve1AsyncCommand = new DelegateCommand(async () => { await _activity.CloseSampleValve1Async(); }, CanDo);
            CloseSampleValve2AsyncCommand = new DelegateCommand(async () => { await _activity.CloseSampleValve2Async(); }, CanDo);
            CloseWasteValveAsyncCommand = new DelegateCommand(async () => { await _activity.CloseWasteValveAsync(); }, CanDo);
            CloseRinseValve1AsyncCommand = new DelegateCommand(async () => { await _activity.CloseRinseValve1Async(); }, CanDo);
            CloseRinseValve2AsyncCommand = new DelegateCommand(async () => { await _activity.CloseRinseValve2Async(); }, CanDo);
            CloseRinseValve3AsyncCommand = new DelegateCommand(async () => { await _activity.CloseRinseValve3Async(); }, CanDo);
            CloseDryValveAsyncCommand = new DelegateCommand(async () => { await _activity.CloseDryValveAsync(); }, CanDo);
            CloseRinseDryValveAsyncCommand = new DelegateCommand(async () => { await _activity.CloseRinseDryValveAsync(); }, CanDo);
        }

        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // These properties are raised even when the changed property does not affect them,
            // which keeps the handler independent of activity property names.
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ActPxManValveState));
            RaisePropertyChanged(nameof(ResultsList));

            RaisePropertyChanged(nameof(ProceedLabel));

            // DelegateCommand does not re-check its can-execute on its own. Without these calls
            // the buttons would keep whatever enabled state they had when last evaluated.
            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
            ProceedCommand.RaiseCanExecuteChanged();

            RaisePropertyChanged(nameof(ValveStatusSample1));
            RaisePropertyChanged(nameof(ValveStatusSample2));
            RaisePropertyChanged(nameof(ValveStatusWaste));
            RaisePropertyChanged(nameof(ValveStatusRinse1));
            RaisePropertyChanged(nameof(ValveStatusRinse2));
            RaisePropertyChanged(nameof(ValveStatusRinse3));
            RaisePropertyChanged(nameof(ValveStatusDry));
            RaisePropertyChanged(nameof(ValveStatusRinseDry));

            OpenSampleValve1AsyncCommand.RaiseCanExecuteChanged();
            OpenSampleValve2AsyncCommand.RaiseCanExecuteChanged();
            OpenWasteValveAsyncCommand.RaiseCanExecuteChanged();
            OpenRinseValve1AsyncCommand.RaiseCanExecuteChanged();
            OpenRinseValve2AsyncCommand.RaiseCanExecuteChanged();
            OpenRinseValve3AsyncCommand.RaiseCanExecuteChanged();
            OpenDryValveAsyncCommand.RaiseCanExecuteChanged();
            OpenRinseDryValveAsyncCommand.RaiseCanExecuteChanged();

            CloseSampleValve1AsyncCommand.RaiseCanExecuteChanged();
            CloseSampleValve2AsyncCommand.RaiseCanExecuteChanged();
            CloseWasteValveAsyncCommand.RaiseCanExecuteChanged();
            CloseRinseValve1AsyncCommand.RaiseCanExecuteChanged();
            CloseRinseValve2AsyncCommand.RaiseCanExecuteChanged();
            CloseRinseValve3AsyncCommand.RaiseCanExecuteChanged();
            CloseDryValveAsyncCommand.RaiseCanExecuteChanged();
            CloseRinseDryValveAsyncCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// True only in ReadyState or ValveTestFailedState. While a reset or a valve test is
        /// running, every valve button is disabled. After a failure the buttons stay usable, and
        /// the failed instruction asks the user to click any control.
        /// </summary>
        private bool CanDo()
        {
            return
                ActPxManValveState == PxManValveState.ReadyState ||
                               ActPxManValveState == PxManValveState.ValveTestFailedState ;
        }
        /// <summary>
        /// Declared async void by the override, so an exception from the activity's Proceed is
        /// raised on the calling synchronization context, not returned to the caller.
        /// </summary>
        public override async void Proceed()
        {
            await _activity.Proceed();
        }

        /// <summary>
        /// Uses the same condition as CanDo, so proceeding and resetting mechanics become available
        /// exactly when manual valve control does.
        /// </summary>
        public override bool CanProceed()
        {
            return
                ActPxManValveState == PxManValveState.ReadyState ||
                ActPxManValveState == PxManValveState.ValveTestFailedState ;
        }


    }
}
