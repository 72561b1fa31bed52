/*
 * View model for the repeatability activity. Its Proceed, Reset and Repeat commands are enabled
 * according to the activity's State, its ErrorState and its issues. It listens to the activity's
 * PropertyChanged and Issues events to re-raise CanExecuteChanged and its own notifications.
 * Proceed looks at the current state and either starts the activity or posts the matching request
 * to it. The test and pretest counts are exposed as text properties bound to the settings. Reset
 * asks for confirmation first when the activity reports unsaved data.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability
{
    [SuppressMessage("ReSharper", "ClassWithVirtualMembersNeverInherited.Global")]
    public class RepeatabilityBaseTestActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        /// A single static logger shared by all instances; Proceed and Reset write their caught
        /// exceptions to it.
        /// </summary>
        protected static readonly ILogger Logger = new Logger();

        protected readonly RepeatabilityBaseTestActivity Activity;
        protected readonly IEventNotifier EventNotifier;
        protected readonly IMediaManager MediaManager;

        public virtual string Name => Activity.Name;

        private RepeatabilityBaseTestResult RepeatTestResult => Activity.RepeatTestResult;

        public virtual System.Collections.Generic.IEnumerable<RepeatabilityBaseMeasurement> TestMeasurements => Activity.RepeatTestResult.ReadOnlyTestMeasurements;

        public RepeatabilityState State => Activity.State;

        public DelegateCommand ProceedCommand { get; }

        public DelegateCommand ResetCommand { get; }

        public DelegateCommand RepeatCommand { get; }

        public DelegateCommand OpenSopCommand { get; }

        /// <summary>
        /// Three gates must all pass: a state from the list, no validation errors in either the
        /// view model or the activity issues, and an acceptable ErrorState. Example: in
        /// ReadyToFinish with no errors but ErrorState WrongBalanceUnit, the result is false.
        /// </summary>
        public virtual bool CanProceed()
        {
            if (Activity.State != RepeatabilityState.AwaitingStart &&
                Activity.State != RepeatabilityState.AwaitingSettingsConfirmation &&
                Activity.State != RepeatabilityState.AwaitingPanEmptyConfirmation &&
                Activity.State != RepeatabilityState.AwaitingPreloadWeightTakeoverRequest &&
                Activity.State != RepeatabilityState.AwaitingTestWeightTakeoverRequest &&
                Activity.State != RepeatabilityState.AwaitingEmptyTakeoverRequest &&
                Activity.State != RepeatabilityState.InternalWeightLoadOverload &&
                Activity.State != RepeatabilityState.ReadyToFinish)
            {
                return false;
            }
            if (HasErrors || Activity.HasErrors)
            {
                return false;
            }
            return ErrorState == ErrorState.NoError ||
                   ErrorState == ErrorState.InstrumentBusy ||
                   ErrorState == ErrorState.InternalWeightOverload;

        }

        /// <summary>
        /// Mirrors the state guard in Activity.Repeat, so the command is disabled exactly where
        /// that call would throw.
        /// </summary>
        public virtual bool CanRepeat()
        {
            return Activity.State == RepeatabilityState.ReadyToFinish;
        }

        /// <summary>
        /// Disabled while a record is being created, while the mode is being switched or awaiting
        /// switch approval, and in both finished states.
        /// </summary>
        public virtual bool CanReset()
        {
            return Activity.State != RepeatabilityState.CreatingRecord &&
                   Activity.State != RepeatabilityState.Finished &&
                   Activity.State != RepeatabilityState.SwitchingMode &&
                   Activity.State != RepeatabilityState.AwaitingApprovedModeSwitch &&
                   Activity.State != RepeatabilityState.FinishedForRepeat;
        }

        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        public InteractionRequest<IConfirmation> SettingsChangedCommentRequest { get; }

        /// <summary>
        /// Both waiting-to-start states show Start, ReadyToFinish shows Finish, and every other
        /// state shows Next.
        /// </summary>
        public virtual string ProceedLabel
        {
            get
            {
                switch (Activity.State)
                {
                    case RepeatabilityState.AwaitingStart:
                        return PRIRONOR.Calralio.Properties.Text.Start;
                    case RepeatabilityState.AwaitingSettingsConfirmation:
                        return PRIRONOR.Calralio.Properties.Text.Start;
                    case RepeatabilityState.ReadyToFinish:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                    default:
                        return PRIRONOR.Calralio.Properties.Text.Next;
                }
            }
        }

        /// <summary>
        /// Hidden whenever an error is active, even in the settings confirmation state.
        /// </summary>
        public virtual bool SettingsVisible => Activity.State == RepeatabilityState.AwaitingSettingsConfirmation && ErrorState == ErrorState.NoError;

        public virtual bool MeasurementsVisible => Activity.State != RepeatabilityState.AwaitingStart;

        /// <summary>
        /// An error instruction takes precedence over the state-based text. States without a case
        /// here return null, and SettingsConfirmed returns an empty instruction.
        /// </summary>
        public virtual Instruction Instruction
        {
            get
            {
                var instructionErrorState = InstructionErrorState;
                if (instructionErrorState != null)
                {
                    return instructionErrorState;
                }

                switch (Activity.State)
                {
                    case RepeatabilityState.SwitchingMode:
                        return new Instruction(Properties.Text.SwitchingToServiceModeInstruction);
                    case RepeatabilityState.AwaitingApprovedModeSwitch:
                        return new Instruction(Properties.Text.AwaitingModeSwitchInstruction);
                    case RepeatabilityState.SettingsConfirmed:
                        return new Instruction("");
                    case RepeatabilityState.AwaitingSettingsConfirmation:
                        return new Instruction(Properties.Text.ConfirmTestSettingsInstruction,
                            Properties.Text.ClickStartInstruction);
                    case RepeatabilityState.AwaitingPanEmptyConfirmation:
                        return new Instruction(Properties.Text.EmptyWeighingPanInstruction,
                            Properties.Text.ConfirmWithNextInstruction);
                    case RepeatabilityState.ReadyToFinish:
                        // Passed is shown as success and Failed as error. Any other result is
                        // treated as a cancelled test.
                        switch (RepeatTestResult.TestResult)
                        {
                            case TestResult.Passed:

                                return new Instruction(Properties.Text.TestPassedInstruction,
                                    Properties.Text.FinishTestInstruction, InstructionCharacter.Success);
                            case TestResult.Failed:

                                return new Instruction(Properties.Text.TestFailedInstruction,
                                    Properties.Text.RepeatTestOrRepairBalanceInstruction, InstructionCharacter.Error);
                            default:
                                return new Instruction(Properties.Text.TestCanceledInstruction,
                                    Properties.Text.FinishTestInstruction, InstructionCharacter.Error);
                        }
                    case RepeatabilityState.AwaitingInternalWeightLoad:
                    case RepeatabilityState.AwaitingInternalWeightLoaded:
                        return new Instruction(Properties.Text.LoadingInternalWeightInstruction, InstructionCharacter.None);
                    case RepeatabilityState.AwaitingInternalWeightUnload:
                    case RepeatabilityState.AwaitingInternalWeightUnloaded:
                        return new Instruction(Properties.Text.UnloadingInternalWeightInstruction, InstructionCharacter.None);
                    case RepeatabilityState.AwaitingUnloadInternalWeightStability:
                        return new Instruction(Properties.Text.UnloadingInternalWeightInstruction,
                            Properties.Text.WaitingForStabilityInstruction, InstructionCharacter.None);
                    case RepeatabilityState.AwaitingTestWeightLoadStability:
                        return new Instruction(Properties.Text.LoadingInternalWeightInstruction,
                            Properties.Text.WaitingForStabilityInstruction);
                    case RepeatabilityState.AwaitingEmptyTakeoverRequest:
                        return new Instruction(Properties.Text.ClickNextToTakeWeightInstruction);
                    case RepeatabilityState.Zeroing:
                        return new Instruction(Text.ZeroingInstruction);
                }
                return null;
            }
        }

        /// <summary>
        /// Only four error states have their own text. NoError, InternalWeightOverload and any
        /// other value return null, which lets Instruction fall back to the state-based text.
        /// </summary>
        protected virtual Instruction InstructionErrorState
        {
            get
            {
                switch (ErrorState)
                {
                    case ErrorState.NoValidWeight:
                        return new Instruction(Properties.Text.NoValidWeightError,
                            Properties.Text.NoValidWeightInstruction, InstructionCharacter.Error);
                    case ErrorState.WrongBalanceUnit:
                        return new Instruction(Text.InvalidBalanceUnitSettingError,
                            Text.InvalidBalanceUnitSettingInstruction, InstructionCharacter.Error);
                    case ErrorState.WrongDsmUnit:
                        return new Instruction(Text.UnsupportedDsmUnitError,
                            Text.UnsupportedDsmUnitInstruction, InstructionCharacter.Error);
                    case ErrorState.InstrumentBusy:
                        return new Instruction(Text.InstrumentBusyError,
                            Text.InstrumentBusyInstruction, InstructionCharacter.Error);
                }

                return null;
            }
        }

        public ErrorState ErrorState => Activity.ErrorState;

        public System.Collections.Generic.IEnumerable<Issue> Issues => Activity.Issues;

        /// <summary>
        /// Stored as text through the base class property store. The setter re-queries CanProceed
        /// because that method reads HasErrors.
        /// </summary>
        public string NumberOfTestsRequested
        {
            get
            {
                return GetProperty<string>(nameof(NumberOfTestsRequested));
            }
            set
            {
                SetProperty(nameof(NumberOfTestsRequested), value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Same pattern as NumberOfTestsRequested, bound to the pretest count.
        /// </summary>
        public string NumberOfPretestsRequested
        {
            get
            {
                return GetProperty<string>(nameof(NumberOfPretestsRequested));
            }
            set
            {
                SetProperty(nameof(NumberOfPretestsRequested), value);
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        public virtual Weight ResultTolerance => Activity.RepeatTestResult?.Tolerance;

        public Unit DisplayUnit => Activity.RepeatTestSettings.MeasurementUnit;

        public TestResult ResultTestResult => Activity.RepeatTestResult.TestResult;

        public ExecutorResult Result => Activity.Result;

        public RepeatabilityBaseTestActivityViewModel(RepeatabilityBaseTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager)
        {
            if (activity == null)
                throw new ArgumentNullException(nameof(activity));
            if (eventNotifier == null)
                throw new ArgumentNullException(nameof(eventNotifier));
            if (mediaManager == null)
                throw new ArgumentNullException(nameof(mediaManager));
            Activity = activity;
            EventNotifier = eventNotifier;
            MediaManager = mediaManager;

            // Both count properties are registered only for a supported display unit. int.Parse
            // turns the text into the settings integer, and ToString turns it back.
            if (DisplayUnit.IsSupported())
            {
                RegisterProperty<int, string>(Activity.RepeatTestSettings, nameof(NumberOfTestsRequested),
                    int.Parse,
                    i => i.ToString());

                RegisterProperty<int, string>(Activity.RepeatTestSettings, nameof(NumberOfPretestsRequested),
                    int.Parse,
                    i => i.ToString());

            }

            // OpenSop has no can-execute check, so it is always enabled.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            ResetCommand = new DelegateCommand(Reset, CanReset);
            RepeatCommand = new DelegateCommand(Repeat, CanRepeat);
            OpenSopCommand = new DelegateCommand(OpenSop);

            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();
            SettingsChangedCommentRequest = new InteractionRequest<IConfirmation>();

            // These handlers keep the commands and bound properties in step with the activity.
            Activity.PropertyChanged += _activity_PropertyChanged;
            Activity.RepeatTestSettings.PropertyChanged += _settings_PropertyChanged;
            ((INotifyCollectionChanged)Activity.Issues).CollectionChanged += TestActivityViewModel_CollectionChanged;
        }

        /// <summary>
        /// Issues that are added or removed change Activity.HasErrors, which CanProceed checks.
        /// </summary>
        protected virtual void TestActivityViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// State and ErrorState changes refresh all three commands and every property derived from
        /// them. Result changes refresh only Result.
        /// </summary>
        protected virtual void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(RepeatabilityBaseTestActivity.State):
                case nameof(RepeatabilityBaseTestActivity.ErrorState):
                    ProceedCommand.RaiseCanExecuteChanged();
                    ResetCommand.RaiseCanExecuteChanged();
                    RepeatCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(Instruction));
                    RaisePropertyChanged(nameof(State));
                    RaisePropertyChanged(nameof(ProceedLabel));
                    RaisePropertyChanged(nameof(SettingsVisible));
                    RaisePropertyChanged(nameof(MeasurementsVisible));
                    RaisePropertyChanged(nameof(Result));
                    // A run that finished with no result while ErrorState is InstrumentBusy is
                    // treated as a lost connection, and a connection request is published.
                    if (e.PropertyName == nameof(RepeatabilityBaseTestActivity.State) &&
                        Activity.State == RepeatabilityState.Finished && Activity.Result == ExecutorResult.None &&
                        Activity.ErrorState == ErrorState.InstrumentBusy) //No Issue-Provider, no connection
                    {
                        EventNotifier.Publish(new ConnectionRequiredEvent());
                    }
                    return;
                case nameof(RepeatabilityBaseTestActivity.Result):
                    RaisePropertyChanged(nameof(Result));
                    return;
            }
        }

        /// <summary>
        /// Empty hook for derived view models to react to settings changes.
        /// </summary>
        protected virtual void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Declared async void, so every exception has to be caught here. A ConnectorException
        /// publishes a connection request, and any other exception is logged.
        /// </summary>
        protected virtual async void Proceed()
        {
            try
            {
                switch (Activity.State)
                {
                    case RepeatabilityState.AwaitingStart:
                        try
                        {
                            // All exceptions from starting in this state are swallowed, so neither
                            // outer handler sees them.
                            await Activity.StartAsync();
                        }
                        catch (OperationCanceledException){}
                        catch (Exception){}
                        break;

                    case RepeatabilityState.AwaitingSettingsConfirmation:
                        {
                            // Runs before StartAsync. In this branch only cancellation is
                            // swallowed, and any other failure reaches the outer catch blocks.
                            ResetToModelValues();

                            try
                            {
                                await Activity.StartAsync();
                            }
                            catch (OperationCanceledException){}
                        }
                        break;
                    case RepeatabilityState.AwaitingPanEmptyConfirmation:
                        Activity.ConfirmPanEmpty();
                        break;
                    case RepeatabilityState.ReadyToFinish:
                        Activity.Finish();
                        break;
                    // The base TakeWeight throws InvalidOperationException outside its two
                    // accepted states; such an exception is caught below and logged.
                    case RepeatabilityState.AwaitingEmptyTakeoverRequest:
                    case RepeatabilityState.AwaitingTestWeightTakeoverRequest:
                        Activity.TakeWeight();
                        break;
                }
            }
            catch (ConnectorException)
            {
                EventNotifier.Publish(new ConnectionRequiredEvent());
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        protected virtual void Repeat()
        {
            Activity.Repeat();
        }

        /// <summary>
        /// With unsaved data, the reset runs only if the user answers Yes in the confirmation
        /// callback. Without unsaved data it runs at once.
        /// </summary>
        protected virtual void Reset()
        {
            try
            {
                if (Activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(
                        new Confirmation(Confirmation.ConfirmationMode.YesNo)
                        {
                            Title = PRIRONOR.Calralio.Properties.Text.CancelConfirmationTitle,
                            Content = PRIRONOR.Calralio.Properties.Text.CancelConfirmationMessage
                        },
                        r =>
                        {
                            if (r.Confirmed)
                            {
                                Activity.Reset();
                                ResetToModelValues();
                            }
                        });
                }
                else
                {
                    Activity.Reset();
                    ResetToModelValues();
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// The document is looked up by this key, the same key that HasOpenSop checks.
        /// </summary>
        protected virtual void OpenSop()
        {
            MediaManager.OpenDocument("TestProceduresSOPDocumentNumber");
        }

        public bool HasOpenSop => MediaManager.IsDocumentAvailable("TestProceduresSOPDocumentNumber");

        /// <summary>
        /// Derived view models can override this to hide the link even when the document is
        /// available.
        /// </summary>
        public virtual bool SopTestProceduresLinkVisible => HasOpenSop;
    }
}
