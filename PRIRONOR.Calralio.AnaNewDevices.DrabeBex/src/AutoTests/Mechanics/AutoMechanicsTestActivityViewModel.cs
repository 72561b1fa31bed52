/*
 * Presents an automatic mechanics test activity to the view. Six Prism commands forward to the
 * activity's test and reset methods, and every displayed value is read straight from the activity
 * without caching. A single PropertyChanged handler on the activity re-raises Instruction and the
 * state, whatever property changed, and re-evaluates Proceed and all six commands, so button
 * enablement tracks the activity. CanDo gates the commands, and CanProceed widens it by the
 * rack-done state.
 */
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Mechanics
{
    /// <summary>
    /// View model of the automatic mechanics test: one command a test, enabled only while the
    /// activity is ready or a test has failed; everything is read through to the activity.
    /// </summary>
    public class AutoMechanicsTestActivityViewModel : ChecklistActivityViewModel
    {
        private readonly AutoMechanicsTestActivity _activity;

        public AutoMechanicsTestActivityViewModel(AutoMechanicsTestActivity activity) : base(activity)
        {
            _activity = activity;
            // DelegateCommand takes an Action, so each async lambda hands control back to the
            // command at its first await. The command does not wait for the activity call to
            // finish.
            RunTowerTestAAsyncCommand = new DelegateCommand(async () => await _activity.AutoOpTowerAAsync(), CanDo);
            RunTowerTestBAsyncCommand = new DelegateCommand(async () => await _activity.AutoOpTowerBAsync(), CanDo);
            RunArmTestAAsyncCommand = new DelegateCommand(async () => await _activity.AutoOpArmAAsync(), CanDo);
            RunArmTestBAsyncCommand = new DelegateCommand(async () => await _activity.AutoOpArmBAsync(), CanDo);
            RunRackTestAsyncCommand = new DelegateCommand(async () => await _activity.AutoOpRackAsync(), CanDo);
            ResetMechanicsAsyncCommand = new DelegateCommand(async () => await _activity.ResetMechanicsAsync(), CanDo);
            // Prism's DelegateCommand does not re-query CanDo by itself, so without this handler
            // the buttons would keep the enablement they had when bound. The handler ignores
            // e.PropertyName and refreshes everything on any change.
            _activity.PropertyChanged += (sender, e) =>
            {
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ActAutoMechanicsTestState));
                ProceedCommand.RaiseCanExecuteChanged();
                foreach (var command in new[] { RunTowerTestAAsyncCommand, RunTowerTestBAsyncCommand, RunArmTestAAsyncCommand, RunArmTestBAsyncCommand, RunRackTestAsyncCommand, ResetMechanicsAsyncCommand })
                {
                    command.RaiseCanExecuteChanged();
                }
            };
        }

        public DelegateCommand RunTowerTestAAsyncCommand { get; }
        public DelegateCommand RunTowerTestBAsyncCommand { get; }
        public DelegateCommand RunArmTestAAsyncCommand { get; }
        public DelegateCommand RunArmTestBAsyncCommand { get; }
        public DelegateCommand RunRackTestAsyncCommand { get; }
        public DelegateCommand ResetMechanicsAsyncCommand { get; }

        public AutoMechanicsTestState ActAutoMechanicsTestState => _activity.ActAutoMechanicsTestState;
        public ObservableCollection<IDrabeBexTestStepResult> ResultsList => _activity.ResultsList;
        public ObservableCollection<IDrabeBexTestError> ErrorList => _activity.ErrorList;
        public bool HasTowerA => _activity.HasTowerA;
        public bool HasTowerB => _activity.HasTowerB;
        public bool HasArmA => _activity.HasArmA;
        public bool HasArmB => _activity.HasArmB;
        public bool HasRack => _activity.HasRack;

        public override Instruction Instruction
        {
            get
            {
                // Maps the state to a two-part prompt. The default arm covers every state not
                // listed, such as the running states, with a please-wait text.
                switch (ActAutoMechanicsTestState)
                {
                    case AutoMechanicsTestState.ResetMechanicsState:
                        return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);
                    case AutoMechanicsTestState.TowerATestFailedState:
                    case AutoMechanicsTestState.TowerBTestFailedState:
                    case AutoMechanicsTestState.ArmATestFailedState:
                    case AutoMechanicsTestState.ArmBTestFailedState:
                    case AutoMechanicsTestState.RackTestFailedState:
                        // The device message is placed in quotes after a carriage return. For
                        // example, a message X appears as the MessageFromDevice text, a line
                        // break, then X in double quotes.
                        return new Instruction(DrabeBexText.MessageFromDevice + "\r\"" + _activity.DeviceMessage + "\"", DrabeBexText.ClickResetMechanicsToContinue, InstructionCharacter.Error);
                    case AutoMechanicsTestState.ReadyState:
                    case AutoMechanicsTestState.RackTestDoneState:
                        return new Instruction(DrabeBexText.ClickTheTestButton, DrabeBexText.ClickFinishToEndTheTask);
                    case AutoMechanicsTestState.RemoveRackState:
                        return new Instruction(DrabeBexText.PleaseRemoveTheRack, DrabeBexText.ClickAnyControlToContinue);
                    default:
                        return new Instruction(DrabeBexText.TestIsRunning, DrabeBexText.PleaseWait);
                }
            }
        }

        /// <summary>
        /// RemoveRackState also enables the commands, besides ReadyState and the failed states,
        /// which fits its prompt to click any control to continue.
        /// </summary>
        private bool CanDo()
        {
            return ActAutoMechanicsTestState == AutoMechanicsTestState.ReadyState || ActAutoMechanicsTestState == AutoMechanicsTestState.RemoveRackState || IsFailed;
        }

        /// <summary>
        /// A failed state added to the Instruction switch but not here would show its error prompt
        /// with every button disabled.
        /// </summary>
        private bool IsFailed => ActAutoMechanicsTestState == AutoMechanicsTestState.TowerATestFailedState
                                 || ActAutoMechanicsTestState == AutoMechanicsTestState.TowerBTestFailedState
                                 || ActAutoMechanicsTestState == AutoMechanicsTestState.ArmATestFailedState
                                 || ActAutoMechanicsTestState == AutoMechanicsTestState.ArmBTestFailedState
                                 || ActAutoMechanicsTestState == AutoMechanicsTestState.RackTestFailedState;

        /// <summary>
        /// async void because the base member returns void, so the caller cannot await the
        /// activity's Proceed.
        /// </summary>
        public override async void Proceed()
        {
            await _activity.Proceed();
        }

        /// <summary>
        /// RackTestDoneState enables Proceed but not the test commands, so after the rack test only
        /// Proceed is available.
        /// </summary>
        public override bool CanProceed()
        {
            return CanDo() || ActAutoMechanicsTestState == AutoMechanicsTestState.RackTestDoneState;
        }
    }
}
