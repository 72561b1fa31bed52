using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using JetBrains.Annotations;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using System.Globalization;
using PRIRONOR.Calralio.Style;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PxManTests.PxManPumpTest
{
    /// <summary>
    /// Viewmodel for PumpsTestManualActivity.
    /// </summary>
    [UsedImplicitly]
    public class PumpsTestManualActivityViewModel : ChecklistActivityViewModel
    {
        private readonly PumpsTestManualActivity _activity;

        /// <summary>
        /// Initializes a new instance of the <see cref="PumpsTestManualActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity"></param>
        public PumpsTestManualActivityViewModel(PumpsTestManualActivity activity)
            : base(activity)
        {
            _activity = activity;
            _activity.PropertyChanged += _activity_PropertyChanged;

            // Validation changes must re-query every command, because Start and Proceed depend on
            // the error state, not only on the device state.
            ErrorsChanged += ViewModelErrorsChanged;

            ResetMechanicsAsyncCommand = new DelegateCommand(async () => { await _activity.ResetMechanicsAsync(); }, CanDo);
            StartFillPumpTestAsyncCommand = new DelegateCommand(async () => { await _activity.StartFillPumpTestAsync(); }, CanDo(nameof(FillPumpSpeed)));
            StartRinsePumpTestAsyncCommand = new DelegateCommand(async () => { await _activity.StartRinsePumpTestAsync(); }, CanDo(nameof(RinsePumpSpeed)));
            StartDryPumpTestAsyncCommand = new DelegateCommand(async () => { await _activity.StartDryPumpTestAsync(); }, CanDo(nameof(DryPumpSpeed)));
            StopFillPumpTestAsyncCommand = new DelegateCommand(async () => { await _activity.StopFillPumpTestAsync(); }, CanDo);
            StopRinsePumpTestAsyncCommand = new DelegateCommand(async () => { await _activity.StopRinsePumpTestAsync(); }, CanDo);
            StopDryPumpTestAsyncCommand = new DelegateCommand(async () => { await _activity.StopDryPumpTestAsync(); }, CanDo);
            // Binds the view's speed text to the activity's nullable uint: view-to-model goes
            // through IntFromString, model-to-view uses ToString, so a null speed shows as an
            // empty string.
            RegisterProperty((INotifyPropertyChanged)_activity, nameof(_activity.FillPumpSpeed), (string viewValue) => this.IntFromString(viewValue), (uint? modelValue) => modelValue.ToString());
            RegisterProperty((INotifyPropertyChanged)_activity, nameof(_activity.RinsePumpSpeed), (string viewValue) => this.IntFromString(viewValue), (uint? modelValue) => modelValue.ToString());
            RegisterProperty((INotifyPropertyChanged)_activity, nameof(_activity.DryPumpSpeed), (string viewValue) => this.IntFromString(viewValue), (uint? modelValue) => modelValue.ToString());

        }

        #region properties

        /// <summary>
        /// Gets  the reset mechanics command.
        /// </summary>
        /// <value>
        /// The reset mechanics command.
        /// </value>
        public DelegateCommand ResetMechanicsAsyncCommand { get; }

        /// <summary>
        /// Gets the start fill pump test command.
        /// </summary>
        /// <value>
        /// The start fill pump test command.
        /// </value>
        public DelegateCommand StartFillPumpTestAsyncCommand { get; }

        /// <summary>
        /// Gets the start rinse pump test command.
        /// </summary>
        /// <value>
        /// The start rinse pump test command.
        /// </value>
        public DelegateCommand StartRinsePumpTestAsyncCommand { get; }

        /// <summary>
        /// Gets the start dry pump test command.
        /// </summary>
        /// <value>
        /// The start dry pump test command.
        /// </value>
        public DelegateCommand StartDryPumpTestAsyncCommand { get; }

        /// <summary>
        /// Gets the stop fill pump test command.
        /// </summary>
        /// <value>
        /// The stop fill pump test command.
        /// </value>
        public DelegateCommand StopFillPumpTestAsyncCommand { get; }

        /// <summary>
        /// Gets the stop rinse pump test command.
        /// </summary>
        /// <value>
        /// The stop rinse pump test command.
        /// </value>
        public DelegateCommand StopRinsePumpTestAsyncCommand { get; }

        /// <summary>
        /// Gets the stop dry pump test command.
        /// </summary>
        /// <value>
        /// The stop dry pump test command.
        /// </value>
        public DelegateCommand StopDryPumpTestAsyncCommand { get; }


        ///<summary>Gets the actual PumpsTestState.</summary>
        public PumpsTestState ActPumpsTestState => _activity.ActPumpsTestState;


        ///<summary>Gets the results overview list.</summary>
        public ObservableCollection<IDrabeBexTestStepResult> ResultsList => _activity.ResultsList;

        ///<summary>Gets the error list.</summary>
        public ObservableCollection<IDrabeBexTestError> ErrorList => _activity.ErrorList;
        ///<summary>Gets the message from the device.</summary>
        private string DeviceMessage => _activity.DeviceMessage;

        /// <summary>
        /// Gets and sets FillPumpSpeed.
        /// </summary>
        public string FillPumpSpeed
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        private uint? IntFromString(string stringValue)
        {
            // Parses with invariant culture and NumberStyles.Any; text that is not a non-negative
            // whole number within uint range, or is empty, yields null rather than throwing.
            // Example: "250" gives 250, "-5" or "abc" gives null.
            return uint.TryParse(stringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out uint u) ? u : default(uint?);
        }

        /// <summary>
        /// Gets and sets RinsePumpSpeed.
        /// </summary>
        public string RinsePumpSpeed
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        /// <summary>
        /// Gets and sets DryPumpSpeed.
        /// </summary>
        public string DryPumpSpeed
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }


        /// <summary>
        /// Activity Instruction.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                // The pump test state takes priority; the checklist state is only consulted when
                // no pump step is resetting, running or failed.
                switch (ActPumpsTestState)
                {
                    case PumpsTestState.ResetMechanicsState:
                        {
                            return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);
                        }
                    case PumpsTestState.PumpTestFailedState:
                        {
                            // Shows the device's own message in quotes on a new line, marked as an
                            // error.
                            return new Instruction(DrabeBexText.MessageFromDevice + "\r" + "\"" + DeviceMessage + "\"", DrabeBexText.ClickAnyControlToContinue, InstructionCharacter.Error);
                        }
                    case PumpsTestState.PumpTestRunningState:
                        {
                            return new Instruction(DrabeBexText.PleaseWait + "\n\n", "");
                        }
                    default:
                        {
                            // Only these checklist states are expected while no pump step is
                            // active; any other state throws, so adding a new
                            // ChecklistActivityState needs a case here.
                            switch (_activity.State)
                            {
                                case ChecklistActivityState.VisualChecksInProgress:
                                case ChecklistActivityState.NotYetExecuted:
                                case ChecklistActivityState.Canceled:
                                    return new Instruction(DrabeBexText.ManualPumpTestInstruction, DrabeBexText.ClickFinishToEndTheTask);
                                case ChecklistActivityState.VisualCheckFailed:
                                case ChecklistActivityState.RetryInProgress:
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }
                        }
                }
            }
        }



        #endregion

        private void ViewModelErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            // Proceed is refreshed here but not in _activity_PropertyChanged, so it reacts to
            // errors here and otherwise relies on whatever the base class does for activity
            // changes.
            ProceedCommand.RaiseCanExecuteChanged();
            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
            StartFillPumpTestAsyncCommand.RaiseCanExecuteChanged();
            StartRinsePumpTestAsyncCommand.RaiseCanExecuteChanged();
            StartDryPumpTestAsyncCommand.RaiseCanExecuteChanged();
            StopFillPumpTestAsyncCommand.RaiseCanExecuteChanged();
            StopRinsePumpTestAsyncCommand.RaiseCanExecuteChanged();
            StopDryPumpTestAsyncCommand.RaiseCanExecuteChanged();
        }


        /// <summary>
        /// Any activity property change re-raises every derived property and command state,
        /// whatever the property name; the instruction, buttons and speed fields all depend on the
        /// activity.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ActPumpsTestState));
            RaisePropertyChanged(nameof(ResultsList));
            RaisePropertyChanged(nameof(ProceedLabel));

            // The speed fields are re-raised so the view picks up model values changed by the
            // activity itself.
            RaisePropertyChanged(nameof(FillPumpSpeed));
            RaisePropertyChanged(nameof(RinsePumpSpeed));
            RaisePropertyChanged(nameof(DryPumpSpeed));

            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
            StartFillPumpTestAsyncCommand.RaiseCanExecuteChanged();
            StartRinsePumpTestAsyncCommand.RaiseCanExecuteChanged();
            StartDryPumpTestAsyncCommand.RaiseCanExecuteChanged();
            StopFillPumpTestAsyncCommand.RaiseCanExecuteChanged();
            StopRinsePumpTestAsyncCommand.RaiseCanExecuteChanged();
            StopDryPumpTestAsyncCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Reset and Stop are allowed when the device is idle or after a failed step; a failed step
        /// does not block further controls, which is how the operator continues after an error.
        /// </summary>
        private bool CanDo()
        {
            return ActPumpsTestState == PumpsTestState.ReadyState || ActPumpsTestState == PumpsTestState.PumpTestFailedState;
        }

        private Func<bool> CanDo(string propertyName)
        {
            // Start commands also need the pump's own speed field to be error-free; GetErrors
            // returning null is taken as "no errors for this property", so a blank or unparsable
            // speed keeps only that pump's Start disabled.
            return () => { return (ActPumpsTestState == PumpsTestState.ReadyState || ActPumpsTestState == PumpsTestState.PumpTestFailedState) && GetErrors(propertyName) == null; };
        }

        /// <summary>
        /// Called from UI, if operator confirms data.
        /// </summary>
        public override async void Proceed()
        {
            await _activity.Proceed();
        }

        /// <summary>
        /// Called from UI to check if Proceed is allowed.
        /// </summary>
        /// <returns>True, if Proceed is allowed. False otherwise.</returns>
        public override bool CanProceed()
        {
            // Finishing needs the same idle-or-failed state and no validation errors on any
            // property, unlike the Start commands, which only check their own speed.
            return (ActPumpsTestState == PumpsTestState.ReadyState || ActPumpsTestState == PumpsTestState.PumpTestFailedState) && !HasErrors;
        }
    }
}
