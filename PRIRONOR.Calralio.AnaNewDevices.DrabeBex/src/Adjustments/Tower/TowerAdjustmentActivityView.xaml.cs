/*
 * Supplies the tower (Z) adjustment screen: a view that forwards mouse-wheel scrolling to its
 * parent, value converters that turn a TowerAdjustmentState into enablement and visibility
 * strings, and the view model that sits between the view and a TowerAdjustmentActivity. The view
 * model reads all of its state from the activity. It re-raises change notifications and
 * re-evaluates every command whenever the activity reports any property change. The four
 * adjustment commands are enabled only in ReadyState. Next/Finish handling is delegated to the
 * activity's Proceed, which runs asynchronously. The Z-adjustment reset runs only after a Yes/No
 * confirmation raised through an interaction request.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Globalization;
using Prism.Interactivity.InteractionRequest;
using System.Windows.Data;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.Tower
{
    /// <summary>
    /// Interaction logic for TowerAdjustmenActivityView.xaml
    /// </summary>
    public partial class TowerAdjustmentActivityView : ActivityView
    {
        /// <summary>
        /// Creates the view and makes the view instance its own data context.
        /// </summary>
        public TowerAdjustmentActivityView()
        {
            InitializeComponent();

            // From this point, binding paths in the XAML resolve against this view object rather
            // than against an inherited data context.
            DataContext = this;
        }

        /// <summary>
        /// Handles PreviewMouseWheel by swallowing the wheel event on the sender and re-raising it
        /// on the sender's parent element. This lets an enclosing container scroll instead of the
        /// control under the mouse.
        /// </summary>
        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // An event already marked handled by an earlier handler is left alone, so it is never
            // re-raised twice.
            if (e.Handled == false)
            {
                e.Handled = true;
                // A fresh MouseWheel event with the same device, timestamp and delta is built
                // because the original is now marked handled. The fresh event is a bubbling
                // MouseWheel rather than the preview event, and its source is the inner control.
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = MouseWheelEvent,
                    Source = sender
                };
                // Sender must be a Control, or the cast throws. A parent that is not a UIElement,
                // or no parent at all, yields null.
                var parent = ((Control)sender).Parent as UIElement;
                // When there is no UIElement parent, nothing is raised, and the wheel movement is
                // simply consumed.
                parent?.RaiseEvent(eventArg);
            }
        }
    }

    public class MyConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] != null && values[1] != null)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    
    /// <summary>
    /// Maps the adjustment state to the string "true" only in ReadyState, so the bound grid is
    /// editable only before an adjustment starts.
    /// </summary>
    public class IsGridEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-null value is unboxed to TowerAdjustmentState. Null gives "false", the same as
            // every non-ready state.
            if (value != null)
                if ((TowerAdjustmentState)value == TowerAdjustmentState.ReadyState)
                    return "true";
                else
                {
                    return "false";
                }
            else
            {
                return "false";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns "Collapsed" for ResetMechanicsState or a null state, and "Visible" for every other
    /// state.
    /// </summary>
    public class IsGridVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Example: during a mechanics reset the grid is hidden. Once the state moves on, for
            // instance to MountRackState, it shows again.
            if (value != null)
                if ((TowerAdjustmentState)value == TowerAdjustmentState.ResetMechanicsState)
                    return "Collapsed";
                else
                {
                    return "Visible";
                }
            else
            {
                return "Collapsed";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns "Visible" only for FatalZAdjustmentError. Every other state, and null, gives
    /// "Collapsed", so the error grid appears only after a fatal adjustment error.
    /// </summary>
    public class IsErrorGridVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null is checked first because unboxing a null value to the enum would throw.
            if (value != null)
                if ((TowerAdjustmentState)value != TowerAdjustmentState.FatalZAdjustmentError)
                    return "Collapsed";
                else
                {
                    return "Visible";
                }
            else
            {
                return "Collapsed";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Drives the tower adjustment step of a checklist by exposing the activity's state, results
    /// and errors, and by translating that state into instructions, commands and Next/Finish
    /// behaviour.
    /// </summary>
    public class TowerAdjustmentActivityViewModel : ChecklistActivityViewModel
    {
        private readonly TowerAdjustmentActivity _activity;

        public InteractionRequest<IConfirmation> ResetConfirmationRequest { get; }

        public DelegateCommand StartZAdjustmentAsyncCommand { get; }

        public DelegateCommand SaveZAdjustmentAsyncCommand { get; }

        public DelegateCommand ResetMechanicsAsyncCommand { get; }

        public DelegateCommand ResetZAdjustmentAsyncCommand { get; }

        /// <summary>
        /// Read-through property: the value lives in the activity, and this view model only
        /// re-announces it when the activity changes.
        /// </summary>
        public TowerAdjustmentState ActTowerAdjustmentState => _activity.ActTowerAdjustmentState;

        public ObservableCollection<IDrabeBexTestStepResult> ResultsList => _activity.ResultsList;

        public ObservableCollection<IDrabeBexTestError> ErrorList => _activity.ErrorList;

        /// <summary>
        /// Picks the headline and hint shown to the user from the current adjustment state. States
        /// with no case of their own fall back to the checklist activity state.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                // Example: in MountRackState the user sees a warning-styled prompt to mount the
                // rack. In FatalZAdjustmentError the prompt is critical-styled.
                switch (ActTowerAdjustmentState)
                {
                    case TowerAdjustmentState.ReadyState:
                        return new Instruction(DrabeBexText.RackTowerAdjustmentPreparation, DrabeBexText.ClickNextToStartTheAdjustment);
                    case TowerAdjustmentState.ResetMechanicsState:
                        return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);
                    case TowerAdjustmentState.MountRackState:
                        return new Instruction(DrabeBexText.PleaseMountTheRack, DrabeBexText.ClickNextToContinue, InstructionCharacter.Warning);

                    case TowerAdjustmentState.FatalZAdjustmentError:
                        return new Instruction(DrabeBexText.ItsNotPossibleToContinue, DrabeBexText.ClickNextInstruction, InstructionCharacter.Critical);

                    case TowerAdjustmentState.ReadyToFinishState:
                        return new Instruction(DrabeBexText.TowerAdjustmentDone, DrabeBexText.ClickFinishToEndTheTask);

                    case TowerAdjustmentState.ResetZAdjustmentState:
                        return new Instruction(DrabeBexText.ResetTowerAdjustment, DrabeBexText.PleaseWait);

                    case TowerAdjustmentState.StartZAdjustmentState:
                    case TowerAdjustmentState.SaveZAdjustmentState:
                    case TowerAdjustmentState.RunZAdjustmentState:
                        return new Instruction(DrabeBexText.TowerAdjustmentInProgress, DrabeBexText.PleaseWait);
                    // Reached for adjustment states without their own case, such as
                    // StartZAdjustmentDoneState. The text then depends only on the generic
                    // checklist state.
                    default:
                        // Start, Completable and Error share the test-button instruction.
                        switch (_activity.State)
                        {
                            case Activity.Checklist.ChecklistActivityState.Start:
                            case Activity.Checklist.ChecklistActivityState.Completable:
                            case Activity.Checklist.ChecklistActivityState.Error:
                                return new Instruction(DrabeBexText.ClickTheTestButton, DrabeBexText.ClickFinishToEndTheTask);
                            case Activity.Checklist.ChecklistActivityState.Completed:
                            // Completed, or any other checklist state, makes the getter throw, so
                            // the instruction must not be read in those states.
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                }
            }
        }

        /// <summary>
        /// String-typed view of the activity's numeric beaker height. It is linked to the activity
        /// in the constructor via RegisterProperty.
        /// </summary>
        public string BeakerHeight
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); }
        }

        /// <summary>
        /// Wires the commands to the activity's async operations and subscribes to activity
        /// changes. All commands share CanDo, so they toggle together.
        /// </summary>
        public TowerAdjustmentActivityViewModel(TowerAdjustmentActivity activity) : base(activity)
        {
            _activity = activity;
            // The async lambdas are run by DelegateCommand as fire-and-forget, so Execute returns
            // before the activity operation finishes.
            StartZAdjustmentAsyncCommand = new DelegateCommand(async () => { await _activity.StartZAdjustmentAsync(); }, CanDo);
            SaveZAdjustmentAsyncCommand = new DelegateCommand(async () => { await _activity.SaveZAdjustmentAsync(); }, CanDo);
            // Text typed by the user is parsed with IntFromString into the activity's uint?
            // BeakerHeight. Values coming back are formatted with ToString, where a null height
            // becomes an empty string.
            RegisterProperty<uint?, string>(_activity, nameof(_activity.BeakerHeight), IntFromString, i => i.ToString());

            ResetMechanicsAsyncCommand = new DelegateCommand(async () => { await _activity.ResetMechanicsAsync(); }, CanDo);

            ResetConfirmationRequest = new InteractionRequest<IConfirmation>();

            // Goes through ResetZAdjustment rather than the activity directly, so the user must
            // confirm first.
            ResetZAdjustmentAsyncCommand = new DelegateCommand(async () => { await ResetZAdjustment(); }, CanDo);

            // This subscription is the only path by which the view learns about activity changes.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        /// <summary>
        /// Converts user input to a beaker height, returning null when the text is not a valid
        /// unsigned integer.
        /// </summary>
        private uint? IntFromString(string stringValue)
        {
            // NumberStyles.Any with the invariant culture accepts padding, thousands separators
            // and a zero fraction. For example, " 1,200 " gives 1200 and "12.0" gives 12. "12.5",
            // "-3" and an empty string all give null.
            if (uint.TryParse(stringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out var value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Any activity property change, whatever its name, refreshes every dependent view
        /// property.
        /// </summary>
        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ActTowerAdjustmentState));
            RaisePropertyChanged(nameof(ResultsList));
            RaisePropertyChanged(nameof(ProceedLabel));
            RaisePropertyChanged(nameof(BeakerHeight));

            // Command availability depends on the adjustment state, so each command's CanExecute
            // must be re-queried after a change. Otherwise buttons would keep a stale enabled
            // state.
            ProceedCommand.RaiseCanExecuteChanged();
            StartZAdjustmentAsyncCommand.RaiseCanExecuteChanged();
            SaveZAdjustmentAsyncCommand.RaiseCanExecuteChanged();
            ResetZAdjustmentAsyncCommand.RaiseCanExecuteChanged();
            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Gate shared by the start, save, reset-mechanics and reset-adjustment commands. They run
        /// only from ReadyState.
        /// </summary>
        private bool CanDo()
        {
            return ActTowerAdjustmentState == TowerAdjustmentState.ReadyState;
        }

        /// <summary>
        /// Invoked by the checklist's proceed command. It is async void, so failures are caught
        /// here and shown to the user instead of escaping the UI event.
        /// </summary>
        public override async void Proceed()
        {
            try
            {
                await _activity.Proceed();
            }
            catch (Exception ex)
            {
                // Shows the exception message in an error box with an empty title. The activity
                // state is left as the failed call left it.
                MessageBox.Show(ex.Message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Next/Finish is allowed only in ReadyState, MountRackState, FatalZAdjustmentError,
        /// ReadyToFinishState or StartZAdjustmentDoneState. In addition, there must be no
        /// validation errors, for example none from an unparsable beaker height.
        /// </summary>
        public override bool CanProceed()
        {
            return (ActTowerAdjustmentState == TowerAdjustmentState.ReadyState ||
                    ActTowerAdjustmentState == TowerAdjustmentState.MountRackState ||
                    ActTowerAdjustmentState == TowerAdjustmentState.FatalZAdjustmentError ||
                    ActTowerAdjustmentState == TowerAdjustmentState.ReadyToFinishState ||
                    ActTowerAdjustmentState == TowerAdjustmentState.StartZAdjustmentDoneState) && !HasErrors;

        }

        /// <summary>
        /// Shows the generic Next text in the listed states, including ResetMechanicsState, where
        /// proceeding itself is disabled. Every other state uses the base class label, for example
        /// ReadyToFinishState.
        /// </summary>
        public override string ProceedLabel => (ActTowerAdjustmentState == TowerAdjustmentState.ReadyState ||
                                                ActTowerAdjustmentState ==
                                                TowerAdjustmentState.StartZAdjustmentDoneState ||
                                                ActTowerAdjustmentState ==
                                                TowerAdjustmentState.StartZAdjustmentDoneState ||
                                                ActTowerAdjustmentState == TowerAdjustmentState.MountRackState ||
                                                ActTowerAdjustmentState == TowerAdjustmentState.ResetMechanicsState ||
                                                ActTowerAdjustmentState == TowerAdjustmentState.FatalZAdjustmentError)
            ? Calralio.Properties.Text.Next
            : base.ProceedLabel;


        /// <summary>
        /// Asks the user to confirm before resetting the Z adjustment, and starts the reset only on
        /// Yes.
        /// </summary>
        private async System.Threading.Tasks.Task ResetZAdjustment()
        {
            try
            {
                // Show confirmation dialog
                ResetConfirmationRequest.Raise(
                    new Confirmation(Confirmation.ConfirmationMode.YesNo)
                    {
                        Title = DrabeBexText.ResetTowerAdjustment,
                        Content = DrabeBexText.DoYouReallyWantToResetTheTowerAdjustment
                    },
                    async r =>
                    {
                        // Runs inside the async callback, so the reset proceeds independently of
                        // the task returned by ResetZAdjustment.
                        if (r.Confirmed) await _activity.ResetZAdjustmentAsync();
                    }
                );
                // Already-completed task, so the method finishes as soon as the confirmation has
                // been raised.
                await System.Threading.Tasks.Task.FromResult(0);
            }
            catch (Exception)
            {
            }
        }
    }
}
