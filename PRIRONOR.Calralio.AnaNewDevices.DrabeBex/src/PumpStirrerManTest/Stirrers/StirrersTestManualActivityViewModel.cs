/*
 * Exposes a StirrersTestManualActivity to a WPF screen for manually testing up to six stirrers.
 * Status, results, errors and per-stirrer presence are read straight through from the activity.
 * Speed text and stirrer type selections are held as view-model properties registered against
 * their activity counterparts. Start, stop, reset and proceed are allowed only while the activity
 * reports the ready or failed state, and start also needs the matching speed to have no validation
 * errors. Any property change on the activity, and any change in validation errors, re-raises
 * change notifications and re-queries every command so the view stays in step.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Style.Controls;
using linq = System.Linq;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest.Stirrers
{
    public class StirrersTestManualActivityViewModel : ChecklistActivityViewModel
    {
        private readonly StirrersTestManualActivity _activity;

        public DelegateCommand ResetMechanicsAsyncCommand { get; }
        public DelegateCommand StartStirrer1AsyncCommand { get; }
        public DelegateCommand StartStirrer2AsyncCommand { get; }
        public DelegateCommand StartStirrer3AsyncCommand { get; }
        public DelegateCommand StartStirrer4AsyncCommand { get; }
        public DelegateCommand StartStirrer5AsyncCommand { get; }
        public DelegateCommand StartStirrer6AsyncCommand { get; }

        public DelegateCommand StopStirrer1AsyncCommand { get; }
        public DelegateCommand StopStirrer2AsyncCommand { get; }
        public DelegateCommand StopStirrer3AsyncCommand { get; }
        public DelegateCommand StopStirrer4AsyncCommand { get; }
        public DelegateCommand StopStirrer5AsyncCommand { get; }
        public DelegateCommand StopStirrer6AsyncCommand { get; }

        /// <summary>
        /// Re-read from the activity on every access; the view learns of changes only through the
        /// notifications raised in _activity_PropertyChanged.
        /// </summary>
        public StirrersTestState ActStirrersTestState => _activity.ActStirrersTestState;
        public ObservableCollection<IDrabeBexTestStepResult> ResultsList => _activity.ResultsList;
        public ObservableCollection<IDrabeBexTestError> ErrorList => _activity.ErrorList;
        public ObservableCollection<StirrerTypes> StirrerTypeCollection => _activity.StirrerTypeCollection;

        public bool HasStirrer1 => _activity.HasStirrer1;
        public bool HasStirrer2 => _activity.HasStirrer2;
        public bool HasStirrer3 => _activity.HasStirrer3;
        public bool HasStirrer4 => _activity.HasStirrer4;
        public bool HasStirrer5 => _activity.HasStirrer5;
        public bool HasStirrer6 => _activity.HasStirrer6;

        /// <summary>
        /// Private, and used only to place the device's text into the failure instruction.
        /// </summary>
        private string DeviceMessage => _activity.DeviceMessage;

        /// <summary>
        /// Held in the base class property store; the constructor registers each selection against
        /// the activity property of the same name.
        /// </summary>
        public StirrerTypes SelectedStirrerType1 {
            get { return GetProperty<StirrerTypes>(); }
            set { SetProperty(value); }
        }
        public StirrerTypes SelectedStirrerType2 {
            get { return GetProperty<StirrerTypes>(); }
            set { SetProperty(value); }
        }
        public StirrerTypes SelectedStirrerType3 {
            get { return GetProperty<StirrerTypes>(); }
            set { SetProperty(value); }
        }
        public StirrerTypes SelectedStirrerType4 {
            get { return GetProperty<StirrerTypes>(); }
            set { SetProperty(value); }
        }
        public StirrerTypes SelectedStirrerType5 {
            get { return GetProperty<StirrerTypes>(); }
            set { SetProperty(value); }
        }
        public StirrerTypes SelectedStirrerType6 {
            get { return GetProperty<StirrerTypes>(); }
            set { SetProperty(value); }
        }

        /// <summary>
        /// Holds the speed as the user typed it; the constructor registers it against the
        /// activity's numeric Stirrer1Speed, and the other five speeds work the same way.
        /// </summary>
        public string Stirrer1Speed
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
            }
        }
        public string Stirrer2Speed
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
            }
        }
        public string Stirrer3Speed
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
            }
        }

        public string Stirrer4Speed
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
            }
        }

        public string Stirrer5Speed
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
            }
        }
        public string Stirrer6Speed
        {
            get { return GetProperty<string>(); }
            set
            {
                SetProperty(value);
            }
        }

        /// <summary>
        /// Failure shows the device's own message in quotes. Ready and any other test state fall
        /// through to the activity's checklist state. Reading this while that state is anything but
        /// Init, InProgress, Failed, Processing or Finished throws.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                switch (ActStirrersTestState)
                {
                    // While the mechanics reset runs, the screen shows the reset text and asks the
                    // user to wait.
                    case StirrersTestState.ResetMechanicsState:
                        return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);
                    case StirrersTestState.StirrerTestFailedState:
                        // The label and the quoted message are split by a carriage return, and the
                        // error character marks this instruction as an error.
                        return new Instruction(DrabeBexText.MessageFromDevice + "\r" + "\"" + DeviceMessage + "\"", DrabeBexText.ClickAnyControlToContinue, InstructionCharacter.ErrorCharacter);
                    case StirrersTestState.StirrerTestRunningState:
                        // The wait text is padded with two line breaks, and the second text is
                        // left empty.
                        return new Instruction(DrabeBexText.PleaseWait + "\n\n", "");
                    default:
                        switch (_activity.State)
                        {
                            case ChecklistActivityState.Init:
                            case ChecklistActivityState.InProgress:
                            case ChecklistActivityState.Failed:
                            case ChecklistActivityState.Processing:
                            case ChecklistActivityState.Finished:
                                return new Instruction(DrabeBexText.ManualStirrerTestInstruction, DrabeBexText.ClickFinishToEndTheTask);
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                }
            }
        }


        public StirrersTestManualActivityViewModel(StirrersTestManualActivity activity)
            : base(activity)
        {
            _activity = activity;
            // Any property change on the activity, whatever its name, triggers the full refresh in
            // _activity_PropertyChanged.
            _activity.PropertyChanged += _activity_PropertyChanged;
            // Validation changes can flip the start commands and proceed, so they trigger a
            // re-query too.
            ErrorsChanged += ViewModelErrorsChanged;

            // The method group binds to the parameterless CanDo. Each async lambda returns to the
            // command at its first await, so button state follows the activity's reported state
            // rather than the end of the call.
            ResetMechanicsAsyncCommand = new DelegateCommand(async () => await _activity.ResetMechanicsAsync(), CanDo);

            // CanDo(string) returns a closure that is evaluated on every CanExecute query, so
            // start also waits for the speed text to pass validation.
            StartStirrer1AsyncCommand = new DelegateCommand(async () => await _activity.StartStirrer1TestAsync(), CanDo(nameof(Stirrer1Speed) ));
            StartStirrer2AsyncCommand = new DelegateCommand(async () => await _activity.StartStirrer2TestAsync(), CanDo(nameof(Stirrer2Speed) ));
            StartStirrer3AsyncCommand = new DelegateCommand(async () => await _activity.StartStirrer3TestAsync(), CanDo(nameof(Stirrer3Speed) ));
            StartStirrer4AsyncCommand = new DelegateCommand(async () => await _activity.StartStirrer4TestAsync(), CanDo(nameof(Stirrer4Speed) ));
            StartStirrer5AsyncCommand = new DelegateCommand(async () => await _activity.StartStirrer5TestAsync(), CanDo(nameof(Stirrer5Speed) ));
            StartStirrer6AsyncCommand = new DelegateCommand(async () => await _activity.StartStirrer6TestAsync(), CanDo(nameof(Stirrer6Speed) ));

            // Stop commands use the same state check as reset and ignore speed validation.
            StopStirrer1AsyncCommand = new DelegateCommand(async () => await _activity.StopStirrer1Async(), CanDo);
            StopStirrer2AsyncCommand = new DelegateCommand(async () => await _activity.StopStirrer2Async(), CanDo);
            StopStirrer3AsyncCommand = new DelegateCommand(async () => await _activity.StopStirrer3Async(), CanDo);
            StopStirrer4AsyncCommand = new DelegateCommand(async () => await _activity.StopStirrer4Async(), CanDo);
            StopStirrer5AsyncCommand = new DelegateCommand(async () => await _activity.StopStirrer5Async(), CanDo);
            StopStirrer6AsyncCommand = new DelegateCommand(async () => await _activity.StopStirrer6Async(), CanDo);

            // Speed text is parsed by IntFromString. On the way back, i.ToString() on a null uint?
            // yields an empty string.
            RegisterProperty<uint?, string>(_activity, nameof(_activity.Stirrer1Speed), IntFromString, i => i.ToString());
            RegisterProperty<uint?, string>(_activity, nameof(_activity.Stirrer2Speed), IntFromString, i => i.ToString());
            RegisterProperty<uint?, string>(_activity, nameof(_activity.Stirrer3Speed), IntFromString, i => i.ToString());
            RegisterProperty<uint?, string>(_activity, nameof(_activity.Stirrer4Speed), IntFromString, i => i.ToString());
            RegisterProperty<uint?, string>(_activity, nameof(_activity.Stirrer5Speed), IntFromString, i => i.ToString());
            RegisterProperty<uint?, string>(_activity, nameof(_activity.Stirrer6Speed), IntFromString, i => i.ToString());


            // Type selections need no conversion, so only the activity and the property name are
            // passed.
            RegisterProperty<StirrerTypes>(_activity, nameof(_activity.SelectedStirrerType1));
            RegisterProperty<StirrerTypes>(_activity, nameof(_activity.SelectedStirrerType2));
            RegisterProperty<StirrerTypes>(_activity, nameof(_activity.SelectedStirrerType3));
            RegisterProperty<StirrerTypes>(_activity, nameof(_activity.SelectedStirrerType4));
            RegisterProperty<StirrerTypes>(_activity, nameof(_activity.SelectedStirrerType5));
            RegisterProperty<StirrerTypes>(_activity, nameof(_activity.SelectedStirrerType6));
        }
        /// <summary>
        /// Accepts anything NumberStyles.Any allows under the invariant culture, so "1,500" gives
        /// 1500 and " 42 " gives 42. Empty text, letters and negative values such as "-5" give
        /// null.
        /// </summary>
        private uint? IntFromString(string stringValue)
        {
            uint value;
            return uint.TryParse(stringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out value) ? (uint?)value : null;
        }
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raised unconditionally for every listed property, since the handler does not look at
            // which activity property changed.
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ActStirrersTestState));
            RaisePropertyChanged(nameof(ResultsList));
            RaisePropertyChanged(nameof(ProceedLabel));
            RaisePropertyChanged(nameof(Stirrer1Speed));
            RaisePropertyChanged(nameof(Stirrer2Speed));
            RaisePropertyChanged(nameof(Stirrer3Speed));
            RaisePropertyChanged(nameof(Stirrer4Speed));
            RaisePropertyChanged(nameof(Stirrer5Speed));
            RaisePropertyChanged(nameof(Stirrer6Speed));
            RaisePropertyChanged(nameof(HasStirrer1));
            RaisePropertyChanged(nameof(HasStirrer2));
            RaisePropertyChanged(nameof(HasStirrer3));
            RaisePropertyChanged(nameof(HasStirrer4));
            RaisePropertyChanged(nameof(HasStirrer5));
            RaisePropertyChanged(nameof(HasStirrer6));

            // Prism's DelegateCommand is not re-queried automatically, so each command must be
            // told here that the activity state may have changed its enablement.
            ProceedCommand.RaiseCanExecuteChanged();
            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
            StartStirrer1AsyncCommand.RaiseCanExecuteChanged();
            StartStirrer2AsyncCommand.RaiseCanExecuteChanged();
            StartStirrer3AsyncCommand.RaiseCanExecuteChanged();
            StartStirrer4AsyncCommand.RaiseCanExecuteChanged();
            StartStirrer5AsyncCommand.RaiseCanExecuteChanged();
            StartStirrer6AsyncCommand.RaiseCanExecuteChanged();
            StopStirrer1AsyncCommand.RaiseCanExecuteChanged();
            StopStirrer2AsyncCommand.RaiseCanExecuteChanged();
            StopStirrer3AsyncCommand.RaiseCanExecuteChanged();
            StopStirrer4AsyncCommand.RaiseCanExecuteChanged();
            StopStirrer5AsyncCommand.RaiseCanExecuteChanged();
            StopStirrer6AsyncCommand.RaiseCanExecuteChanged();
        }
        private void ViewModelErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
                // Same re-query list as above, so a speed becoming valid or invalid updates its
                // start button and proceed.
                ProceedCommand.RaiseCanExecuteChanged();
                ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
                StartStirrer1AsyncCommand.RaiseCanExecuteChanged();
                StartStirrer2AsyncCommand.RaiseCanExecuteChanged();
                StartStirrer3AsyncCommand.RaiseCanExecuteChanged();
                StartStirrer4AsyncCommand.RaiseCanExecuteChanged();
                StartStirrer5AsyncCommand.RaiseCanExecuteChanged();
                StartStirrer6AsyncCommand.RaiseCanExecuteChanged();
                StopStirrer1AsyncCommand.RaiseCanExecuteChanged();
                StopStirrer2AsyncCommand.RaiseCanExecuteChanged();
                StopStirrer3AsyncCommand.RaiseCanExecuteChanged();
                StopStirrer4AsyncCommand.RaiseCanExecuteChanged();
                StopStirrer5AsyncCommand.RaiseCanExecuteChanged();
                StopStirrer6AsyncCommand.RaiseCanExecuteChanged();
        }


        /// <summary>
        /// True only in the ready or failed state; the reset, running and any other state disable
        /// the gated commands.
        /// </summary>
        private bool CanDo()
        {
            return ActStirrersTestState == StirrersTestState.ReadyState || ActStirrersTestState == StirrersTestState.StirrerTestFailedState;
        }

        private Func<bool> CanDo(string propertyName)
        {
            // GetErrors must return null, not just an empty sequence, for the speed to count as
            // valid.
            return () => CanDo() && (GetErrors(propertyName) == null);
        } 

        /// <summary>
        /// Because the method is async void, callers get no Task and cannot await completion; the
        /// activity's state changes drive the screen instead.
        /// </summary>
        public override async void Proceed()
        {
            await _activity.Proceed();
        }

        public override bool CanProceed()
        {
            // Same states as CanDo, but gated on HasErrors across all properties rather than on
            // one speed.
            var can = (ActStirrersTestState == StirrersTestState.ReadyState || ActStirrersTestState == StirrersTestState.StirrerTestFailedState);

            return can && !HasErrors;
        }
    }
}
