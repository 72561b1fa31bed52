/*
 * Presents a LoadMinWeighActivity to the view: the activity's State and ErrorState decide which
 * panel shows, the instruction text, the proceed label and which commands are enabled. Editable
 * method values are registered with the base class against the activity's settings object and its
 * selected entry, and their accessors go through GetProperty and SetProperty.
 * Activity_PropertyChanged refreshes computed properties and command states when the activity's
 * State changes. Proceed, Reset and delete hand the work to the activity asynchronously, asking
 * for confirmation first where needed. Failures are logged, and connector failures caught in
 * Proceed and Reset also publish a ConnectionRequiredEvent.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using static PRIRONOR.Calralio.Confirmation;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;
using CommonText = PRIRONOR.Calralio.Properties.Text;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadMinWeigh
{
    public class LoadMinWeighActivityViewModel : ValidatableObservableObject, IViewModel
    {
     
        #region Fields

        /// <summary>
        /// The workflow whose State and ErrorState feed every computed property below. The
        /// constructor subscribes to its PropertyChanged event.
        /// </summary>
        protected LoadMinWeighActivity _activity;
        private static readonly ILogger Logger = new Logger();
        /// <summary>
        /// Used only to publish ConnectionRequiredEvent when a call to the activity fails with a
        /// connector or timeout exception.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;

        #endregion
        #region Properties

        
        public string Name
        {
            get
            {
                return _activity.Name;
            }
        }

        public LoadMinWeighDataSettings LoadMinWeighDataSettings
        {
            get
            {
                return _activity.LoadMinWeighDataSettings;
            }
        }

        /// <summary>
        /// The checks run in order, so a state listed in the first group never reaches the second.
        /// For example, LoadingWeighingSettings gives Load, ReadyToFinish gives Finish, and
        /// ExistingMinWeighSelected falls through to Next.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                // These are the states when the Proceed button shouldn't say "Next" because it takes a while for the instrumen to proceed to the next state, or 
                // we are really done.
                if (_activity.State == LoadMinWeighState.EnterWeighingSettings ||
                    _activity.State == LoadMinWeighState.LoadingWeighingSettings)
                {
                    return Text.Load;
                }

                if (_activity.State == LoadMinWeighState.EnterMinWeighValues ||
                    _activity.State == LoadMinWeighState.LoadingMinWeighValues ||
                    _activity.State == LoadMinWeighState.LoadingDataFailed || 
                    _activity.State == LoadMinWeighState.ReadyToFinish)
                {
                    return CommonText.Finish;
                }

                return CommonText.Next;
            }
        }
        public DelegateCommand ProceedCommand { get; private set; }

        public DelegateCommand NewCommand { get; private set; }

        public DelegateCommand DeleteMinWeighCommand { get; private set; }

        public DelegateCommand ResetCommand { get; private set; }

        /// <summary>
        /// Set by the view's delete-button handler before DeleteMinWeighCommand runs. It is cleared
        /// after a confirmed deletion succeeds or when the user declines, and it keeps its value if
        /// the deletion throws.
        /// </summary>
        public int? MinWeighIdToDelete { get; set; }

        public InteractionRequest<IConfirmation> ConfirmationRequest { get; private set; }

        /// <summary>
        /// Read from the settings object on every access rather than cached here.
        /// </summary>
        public MinWeighData SelectedMinWeighData
        {
            get
            {
                return _activity.LoadMinWeighDataSettings.SelectedMinWeighData;
            }
        }

        #endregion

        #region FoundAtEndOfMinWeigh
        /// <summary>
        /// Stored through the base-class property store that the constructor registers against the
        /// settings object.
        /// </summary>
        public ObservableCollection<MinWeighData> MinWeighDataList
        {
           get
            {
                return GetProperty<ObservableCollection<MinWeighData>>(nameof(MinWeighDataList));
            }
            set
            {
                SetProperty(nameof(MinWeighDataList), value);
                RaisePropertyChanged(nameof(MinWeighDataList));
            }
        }

      

        public string MethodName
        {
            get
            {
                return GetProperty<string>(nameof(MethodName));
            }
            set
            {
                SetProperty(nameof(MethodName), value);
                RaisePropertyChanged(nameof(MethodName));
            }
        }

        public string WeighingTolerance
        {
            get
            {
                return GetProperty<string>(nameof(WeighingTolerance));
            }
            set
            {
                SetProperty(nameof(WeighingTolerance), value);
                RaisePropertyChanged(nameof(WeighingTolerance));
            }
        }

        public string CurrentNextMinWeighTestDate
        {
            get
            {
                return GetProperty<string>(nameof(CurrentNextMinWeighTestDate));
            }
            set
            {
                SetProperty(nameof(CurrentNextMinWeighTestDate), value);
                RaisePropertyChanged(nameof(CurrentNextMinWeighTestDate));
            }
        }

        public DateTime NextMinWeighTestDate
        {
            get
            {
                return GetProperty<DateTime>(nameof(NextMinWeighTestDate));
            }
            set
            {
                SetProperty(nameof(NextMinWeighTestDate), value);
                RaisePropertyChanged(nameof(NextMinWeighTestDate));
            }
        }

        /// <summary>
        /// The Tare setters read this property to decide how far re-validation cascades, while
        /// HasMinWeighRangeErrors reads SelectedMinWeighData.RangeCount instead.
        /// </summary>
        public int RangeCount
        {
            get
            {
                return GetProperty<int>(nameof(RangeCount));
            }
            set
            {
                SetProperty(nameof(RangeCount), value);
                RaisePropertyChanged(nameof(RangeCount));
            }
        }

        public string FromValue1
        {
            get
            {
                return GetProperty<string>(nameof(FromValue1));
            }
            set
            {
                SetProperty(nameof(FromValue1), value);
                RaisePropertyChanged(nameof(FromValue1));
            }
        }
        public string Tare1
        {
            get
            {
                return GetProperty<string>(nameof(Tare1));
            }
            set
            {
                SetProperty(nameof(Tare1), value);
                RaisePropertyChanged(nameof(Tare1));

                // Re-validate 2, 3 after tare1 is changed 
                if (_activity.State == LoadMinWeighState.EnterMinWeighValues &&
                    RangeCount > 1)
                {
                    // Assigning Tare2 to itself re-runs its setter, which in turn reassigns Tare3
                    // when RangeCount > 2. With three ranges, one Tare1 edit therefore refreshes
                    // both later tares. Outside EnterMinWeighValues the cascade is skipped.
                    Tare2 = Tare2;
                }
            }
        }
        public string SmallestNetWeight1
        {
            get
            {
                return GetProperty<string>(nameof(SmallestNetWeight1));
            }
            set
            {
                SetProperty(nameof(SmallestNetWeight1), value);
                RaisePropertyChanged(nameof(SmallestNetWeight1));
            }
        }
        public string FromValue2
        {
            get
            {
                return GetProperty<string>(nameof(FromValue2));
            }
            set
            {
                SetProperty(nameof(FromValue2), value);
                RaisePropertyChanged(nameof(FromValue2));
            }
        }
        public string Tare2
        {
            get
            {
                return GetProperty<string>(nameof(Tare2));
            }
            set
            {
                SetProperty(nameof(Tare2), value);
                RaisePropertyChanged(nameof(Tare2));

                // Re-validate 3 after tare2 is changed 
                if (_activity.State == LoadMinWeighState.EnterMinWeighValues &&
                    RangeCount > 2)
                {
                    // The self-assignment runs Tare3's setter again so that its value passes
                    // through SetProperty after Tare2 has changed.
                    Tare3 = Tare3;
                }
            }
        }
        public string SmallestNetWeight2
        {
            get
            {
                return GetProperty<string>(nameof(SmallestNetWeight2));
            }
            set
            {
                SetProperty(nameof(SmallestNetWeight2), value);
                RaisePropertyChanged(nameof(SmallestNetWeight2));
            }
        }
        public string FromValue3
        {
            get
            {
                return GetProperty<string>(nameof(FromValue3));
            }
            set
            {
                SetProperty(nameof(FromValue3), value);
                RaisePropertyChanged(nameof(FromValue3));
            }
        }
        public string Tare3
        {
            get
            {
                return GetProperty<string>(nameof(Tare3));
            }
            set
            {
                SetProperty(nameof(Tare3), value);
                RaisePropertyChanged(nameof(Tare3));
            }
        }
        public string SmallestNetWeight3
        {
            get
            {
                return GetProperty<string>(nameof(SmallestNetWeight3));
            }
            set
            {
                SetProperty(nameof(SmallestNetWeight3), value);
                RaisePropertyChanged(nameof(SmallestNetWeight3));
            }
        }

        public string FixedMethodName { get; set; } = Text.Method_;

        /// <summary>
        /// True in the init and selection states and while a method is being deleted, so the list
        /// stays visible during deletion.
        /// </summary>
        public bool ShowMinWeighList
        {
            get
            {
                return _activity.State == LoadMinWeighState.InInitState || _activity.State == LoadMinWeighState.ExistingMinWeighSelected ||
                       _activity.State == LoadMinWeighState.CreateMinWeighSelected ||
                       _activity.State == LoadMinWeighState.DeletingMethod;
            }
        }

        public bool ShowWeighingSettings
        {
            get
            {
                return _activity.State == LoadMinWeighState.EnterWeighingSettings ||
                    _activity.State == LoadMinWeighState.LoadingWeighingSettings;
            }
        }

        public bool ShowMinWeighSettings
        {
            get
            {
                return _activity.State == LoadMinWeighState.EnterMinWeighValues ||
                    _activity.State == LoadMinWeighState.LoadingMinWeighValues;
            }
        }

        /// <summary>
        /// Reads the settings flag directly. It is re-raised on each non-Finished state change and
        /// after a successful deletion.
        /// </summary>
        public bool ShowCreateNewMinWeigh
        {
            get
            {
                return _activity.LoadMinWeighDataSettings.CanCreateNewMinWeigh;
            }
        }

        /// <summary>
        /// Raised only after a successful deletion, not on state changes.
        /// </summary>
        public bool ShowExistingMinWeighMethods
        {
            get
            {
                return LoadMinWeighDataSettings.HasExistingMinWeigh;
            }
        }

        /// <summary>
        /// Derived from State, so selecting the create option is reflected through the activity's
        /// state rather than stored here.
        /// </summary>
        public bool IsNewMinWeighMethodChecked
        {
            get
            {
                return _activity.State == LoadMinWeighState.CreateMinWeighSelected;
            }
        }

        public Instruction Instruction
        {
            get
            {
                // Error states are checked before State, so LoadMinWeighFailed or InstrumentBusy
                // shows the failure instruction whatever step the activity is in.
                switch (_activity.ErrorState)
                {
                    case ErrorState.LoadMinWeighFailed:
                    case ErrorState.InstrumentBusy:
                        return new Instruction(Text.LoadMinWeighDataFailedInstruction, InstructionCharacter.Error);
                }

                switch (_activity.State)
                {
                    case LoadMinWeighState.AwaitingApprovedModeSwitch:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);
                    case LoadMinWeighState.CreateMinWeighSelected:
                        return new Instruction(Text.CreateMinWeighSelectedInstruction);
                    case LoadMinWeighState.ExistingMinWeighSelected:
                        return new Instruction(Text.MinWeighSelectedInstruction);
                    case LoadMinWeighState.EnterWeighingSettings:
                    case LoadMinWeighState.LoadingWeighingSettings:
                        return new Instruction(Text.ReviewWeighingSettingsInstruction);
                    case LoadMinWeighState.EnterMinWeighValues:
                        return new Instruction(Text.EnterMinWeighDataInstruction);
                    case LoadMinWeighState.DeletingMethod:
                        return new Instruction(Text.DeletingMinWeigh);
                    case LoadMinWeighState.InInitState:
                        // In the init state the text depends on whether creating a new method is
                        // allowed. When it is, the create instruction is shown; otherwise the
                        // select-existing one is.
                        if (ShowCreateNewMinWeigh)
                        {
                            return new Instruction(Text.CreateMinWeighSelectedInstruction);
                        }
                        return new Instruction(Text.MinWeighSelectedInstruction);
                    case LoadMinWeighState.LoadingMinWeighValues:
                        return new Instruction(Text.Loading);
                    case LoadMinWeighState.InitializingAfterSwitchMode:
                    case LoadMinWeighState.SwitchingMode:
                        return new Instruction(Text.SwitchingToServiceModeInstruction);
                }

                // States not listed in the switch, such as ReadyToFinish, get an empty instruction
                // when no error state applies.
                return new Instruction(string.Empty);
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Both arguments are required and null throws ArgumentNullException. The subscription and
        /// property registration come before the commands are built.
        /// </summary>
        public LoadMinWeighActivityViewModel(LoadMinWeighActivity activity, IEventNotifier eventNotifier)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            if (eventNotifier == null)
            {
                throw new ArgumentNullException(nameof(eventNotifier));
            }

            _activity = activity;
            _eventNotifier = eventNotifier;
            _activity.PropertyChanged += Activity_PropertyChanged;

            // MinWeighDataList and the two test-date properties are bound to the settings object.
            // The rest are bound to the selected entry, which must therefore be non-null at
            // construction.
            RegisterProperty<ObservableCollection<MinWeighData>>(_activity.LoadMinWeighDataSettings, nameof(MinWeighDataList));
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings, nameof(LoadMinWeighDataSettings.CurrentNextMinWeighTestDate));
            RegisterProperty<DateTime>(_activity.LoadMinWeighDataSettings, nameof(LoadMinWeighDataSettings.NextMinWeighTestDate));
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, nameof(MinWeighData.MethodName));
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, nameof(MinWeighData.WeighingTolerance));
            RegisterProperty<int>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, nameof(MinWeighData.RangeCount));
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, nameof(MinWeighData.FromValue1));
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, nameof(MinWeighData.Tare1));
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, nameof(MinWeighData.SmallestNetWeight1));
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, nameof(MinWeighData.FromValue2));
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, nameof(MinWeighData.Tare2));
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, nameof(MinWeighData.SmallestNetWeight2));
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, nameof(MinWeighData.FromValue3));
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, nameof(MinWeighData.Tare3));
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, nameof(MinWeighData.SmallestNetWeight3));
 

            // ObservesProperty makes the command re-query CanProceed whenever one of these
            // properties raises PropertyChanged, so typing a value can enable or disable Proceed.
            // The other three commands are refreshed only by explicit RaiseCanExecuteChanged
            // calls.
            ProceedCommand = 
                new DelegateCommand(Proceed, CanProceed).ObservesProperty(() => SelectedMinWeighData).
                                                  ObservesProperty(() => MethodName).
                                                  ObservesProperty(() => WeighingTolerance).
                                                  ObservesProperty(() => Tare1).
                                                  ObservesProperty(() => SmallestNetWeight1).
                                                  ObservesProperty(() => Tare2).
                                                  ObservesProperty(() => SmallestNetWeight2).
                                                  ObservesProperty(() => Tare3).
                                                  ObservesProperty(() => SmallestNetWeight3).
                                                  ObservesProperty(() => NextMinWeighTestDate).
                                                  ObservesProperty(() => RangeCount);
         


            ResetCommand = new DelegateCommand(Reset, CanReset);

            NewCommand = new DelegateCommand(CreateNewMinWeighMethod, CanCreate);

            DeleteMinWeighCommand = new DelegateCommand(DeleteMinWeigh, CanDelete);

            ConfirmationRequest = new InteractionRequest<IConfirmation>();
        }

   
        #endregion
        #region Validation
        // Here is the magic: notifying the user that they can proceed to the next step when the data entered is valid

        private bool CanProceed()
        {
            // The selection states require an entry with a non-zero Id; for example,
            // ExistingMinWeighSelected with Id 0 gives false. Weighing settings can always be
            // submitted, and the value-entry step needs error-free data. Every other state returns
            // false, so Proceed is disabled while the activity is loading, switching mode or
            // deleting.
            switch (_activity.State)
            {
                case LoadMinWeighState.InInitState:
                case LoadMinWeighState.CreateMinWeighSelected:
                case LoadMinWeighState.ExistingMinWeighSelected:
                    return LoadMinWeighDataSettings.SelectedMinWeighData.Id != 0;
                case LoadMinWeighState.EnterWeighingSettings:
                    return true;
                case LoadMinWeighState.EnterMinWeighValues:
                    return !HasMinWeighDataErrors();
            }
            return false;
        }

        protected bool HasMinWeighDataErrors()
        {
            // A non-null GetErrors result is treated as "has errors" for that property. Tolerance
            // and the next test date are checked before any range.
            if (GetErrors(nameof(WeighingTolerance)) != null || GetErrors(nameof(NextMinWeighTestDate)) != null)
            {
                return true;
            }

            // The range count is taken from the selected entry, not from the RangeCount property.
            if (HasMinWeighRangeErrors(SelectedMinWeighData.RangeCount))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks only the ranges in use. For example, rangesToTest 2 checks ranges 2 and 1 and
        /// ignores errors left on range 3. Zero or a negative count returns false, and counts above
        /// 3 behave like 3.
        /// </summary>
        protected bool HasMinWeighRangeErrors(int rangesToTest)
        {
            if (rangesToTest >= 3)
            {
                if (GetErrors(nameof(Tare3)) != null || GetErrors(nameof(SmallestNetWeight3)) != null)
                {
                    return true;
                }
            }

            if (rangesToTest >= 2)
            {
                if (GetErrors(nameof(Tare2)) != null || GetErrors(nameof(SmallestNetWeight2)) != null)
                {
                    return true;
                }
            }

            if (rangesToTest >= 1)
            {
                if (GetErrors(nameof(Tare1)) != null || GetErrors(nameof(SmallestNetWeight1)) != null)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
        #region Methods

        /// <summary>
        /// Creating needs both the settings flag and a state other than DeletingMethod.
        /// </summary>
        public bool CanCreate()
        {
            return _activity.LoadMinWeighDataSettings.CanCreateNewMinWeigh && CanDelete() ;
        }

        /// <summary>
        /// Any state not listed here, such as EnterWeighingSettings or EnterMinWeighValues, allows
        /// a reset. The init and selection states are excluded as well as the busy ones.
        /// </summary>
        public bool CanReset()
        {
            // can't reset if activity is busy communicating with instrument
            return (_activity.State != LoadMinWeighState.SwitchingMode &&
                   _activity.State !=  LoadMinWeighState.AwaitingApprovedModeSwitch &&
                   _activity.State != LoadMinWeighState.ChangeActivityModeFailed &&
                   _activity.State != LoadMinWeighState.InInitState &&
                   _activity.State != LoadMinWeighState.CreateMinWeighSelected &&
                   _activity.State != LoadMinWeighState.ExistingMinWeighSelected &&
                   _activity.State != LoadMinWeighState.LoadingWeighingSettings &&
                   _activity.State != LoadMinWeighState.LoadingMinWeighValues &&
                   _activity.State != LoadMinWeighState.DeletingMethod);
        }

        /// <summary>
        /// DeletingMethod is the only state that blocks this, and CanCreate and CanSelect reuse the
        /// result.
        /// </summary>
        public bool CanDelete()
        {
            return (_activity.State != LoadMinWeighState.DeletingMethod);
        }

        /// <summary>
        /// Re-raised on each non-Finished state change so that bindings re-read it.
        /// </summary>
        public bool CanSelect
        {
            get
            {
                return CanDelete();
            }
        }

        /// <summary>
        /// The method is async void, so exceptions are caught here because the command caller
        /// cannot observe them. Connector and timeout failures publish ConnectionRequiredEvent
        /// before logging, and any other exception is only logged.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                await _activity.Proceed();
            }
            catch (ConnectorException ce)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ce);
            }catch (TimeoutException te)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(te);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        private void CreateNewMinWeighMethod()
        {
            _activity.CreateNewMinWeigh();
        }

        /// <summary>
        /// The confirmation prompt appears only when the activity reports unsaved data; otherwise
        /// the reset runs at once. The callback has its own try/catch because it runs after Raise
        /// returns, outside the outer handlers. In either path a TimeoutException falls into the
        /// general catch and is only logged.
        /// </summary>
        private async void Reset()
        {
            try
            {
                if (_activity.HasUnsavedData)
                {
                    ConfirmationRequest.Raise(
                        new Confirmation(ConfirmationMode.RadioButton)
                        {
                            Title = CommonText.Reset,
                            Content = CommonText.ResetConfirmationMessage
                        }, async r =>
                        {
                            if (r.Confirmed)
                            {
                                try
                                {
                                    await _activity.Reset();
                                }
                                catch (ConnectorException ce)
                                {
                                    _eventNotifier.Publish(new ConnectionRequiredEvent());
                                    Logger.Error(ce);
                                }
                                catch (Exception e)
                                {
                                    Logger.Error(e);
                                }
                            }
                        });
                }
                else
                {
                    await _activity.Reset();
                }
            }
            catch (ConnectorException ce)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ce);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Only State changes are handled. When the state becomes Finished nothing is refreshed, so
        /// panels and commands keep the values they had in the previous state.
        /// </summary>
        private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_activity.State):
                    // Every command's CanExecute is re-queried here, and each state-derived
                    // property is re-raised, because their getters compute from State on each
                    // read.
                    if (_activity.State != LoadMinWeighState.Finished)
                    {
                        ProceedCommand.RaiseCanExecuteChanged();
                        NewCommand.RaiseCanExecuteChanged();
                        ResetCommand.RaiseCanExecuteChanged();
                        DeleteMinWeighCommand.RaiseCanExecuteChanged();
                        RaisePropertyChanged(nameof(ShowMinWeighList));
                        RaisePropertyChanged(nameof(ShowWeighingSettings));
                        RaisePropertyChanged(nameof(ShowMinWeighSettings));
                        RaisePropertyChanged(nameof(ShowCreateNewMinWeigh));
                        RaisePropertyChanged(nameof(Instruction));
                        RaisePropertyChanged(nameof(ProceedLabel));
                        RaisePropertyChanged(nameof(IsNewMinWeighMethodChecked));
                        RaisePropertyChanged(nameof(CanSelect));

                        // reset to make sure that user can re-enter values that they have typed previously
                        // when step backwards
                        if (_activity.State == LoadMinWeighState.EnterMinWeighValues)
                        {
                            ResetToModelValues();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The deletion runs only after the user confirms. MinWeighIdToDelete is passed as it
        /// stands, so it can be null if the view found no matching row. The outer handlers catch
        /// only exceptions thrown while raising the request. Failures of the awaited deletion land
        /// in the inner catch and are only logged, without a ConnectionRequiredEvent.
        /// </summary>
        private void DeleteMinWeigh()
        {
            try
            {
                ConfirmationRequest.Raise(
                    new Confirmation(ConfirmationMode.RadioButton)
                    {
                        Title = Text.DeleteMinWeighMethod,
                        Content = Text.DeleteMinWeighMethodConfirmation
                    }, async r =>
                    {
                        if (r.Confirmed)
                        {
                            try
                            {
                                await _activity.DeleteMinWeigh(MinWeighIdToDelete);
                                
                                MinWeighIdToDelete = null;
                                // A deletion can change whether a new method may be created and
                                // whether any existing methods remain. The command and both flags
                                // are therefore refreshed here, since no state change is
                                // guaranteed to do it.
                                NewCommand.RaiseCanExecuteChanged();
                                RaisePropertyChanged(nameof(ShowCreateNewMinWeigh));
                                RaisePropertyChanged(nameof(ShowExistingMinWeighMethods));
                            }
                            catch (Exception e)
                            {
                                Logger.Error(e);
                            }
                        }
                        else
                        {
                            // Declining clears the pending id so that a later confirmation cannot
                            // delete a stale entry.
                            MinWeighIdToDelete = null;
                        }
                    }
                    );
            }
            catch (ConnectorException ce)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ce);
            }
            catch (TimeoutException te)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(te);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
        #endregion
    }
}
