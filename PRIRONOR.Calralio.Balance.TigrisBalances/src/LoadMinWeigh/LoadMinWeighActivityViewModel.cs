/*
 * Presents a LoadMinWeighActivity to a view as a step-by-step wizard. The view model reads the
 * activity's State and ErrorState to compute the button label, the instruction text, the panel
 * visibility flags and whether each command can run. Fields of the selected minimum-weigh data and
 * of the settings object are registered with the base class in the constructor and are exposed
 * through GetProperty and SetProperty. Commands hand the work to the activity's async methods.
 * Connector and timeout failures publish ConnectionRequiredEvent and are logged. Each change of
 * the activity's State triggers a refresh of every command and every state-derived property.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using System.Windows;
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;
using CoreText = PRIRONOR.Calralio.Properties.Text;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh
{
    public class LoadMinWeighActivityViewModel : ValidatableObservableObject, IViewModel
    {
        /// <summary>
        /// Assigned once in the constructor. Every flag, label and command predicate below reads
        /// its State, ErrorState or LoadMinWeighDataSettings.
        /// </summary>
        protected LoadMinWeighActivity _activity;
        /// <summary>
        /// Used only to publish ConnectionRequiredEvent when a connector or timeout failure is
        /// caught.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;
        /// <summary>
        /// Static, so all instances of this view model log through one logger.
        /// </summary>
        private static readonly ILogger Logger = new PRIRONOR.Calralio.Logging.Logger();

        public string Name
        {
            get { return _activity.Name; }
        }

        public LoadMinWeighDataSettings LoadMinWeighDataSettings
        {
            get
            {
                return _activity.LoadMinWeighDataSettings;
            }
        }

        /// <summary>
        /// Maps the state to the proceed button's text. For example, EnterWeighingSettings gives
        /// Load, EnterMinWeighValues or ReadyToFinish gives Finish, and any state not listed, such
        /// as InInitState, gives Next. The label is raised again on every State change.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                switch (_activity.State)
                {
                    case LoadMinWeighState.EnterWeighingSettings:
                    case LoadMinWeighState.LoadingWeighingSettings:
                        return Text.Load;
                    case LoadMinWeighState.EnterMinWeighValues:    
                    case LoadMinWeighState.LoadingMinWeighValues:
                    case LoadMinWeighState.LoadingDataFailed:
                    case LoadMinWeighState.ReadyToFinish:
                        return CoreText.Finish;
                    default:
                        return CoreText.Next;
                }
            }
        }

        public DelegateCommand ProceedCommand { get; private set; }

        public DelegateCommand NewCommand { get; private set; }

        public DelegateCommand DeleteMinWeighCommand { get; private set; }

        public DelegateCommand ResetCommand { get; private set; }

        /// <summary>
        /// Set from outside before DeleteMinWeighCommand runs and passed as-is to the activity. It
        /// may still be null at that point. DeleteMinWeigh clears it after a cancel or after a
        /// completed delete.
        /// </summary>
        public int? MinWeighIdToDelete { get; set; }

        /// <summary>
        /// Raised by Reset and DeleteMinWeigh. The view must handle it by showing an OK/Cancel
        /// dialog, and the callback given to Raise receives the result.
        /// </summary>
        public InteractionRequest<IConfirmation> ConfirmationRequest { get; private set; }

        #region LoadMinWeigh Data

        /// <summary>
        /// ProceedCommand observes this property, so raising PropertyChanged here also makes the
        /// command query CanProceed again.
        /// </summary>
        public MinWeighData SelectedMinWeighData
        {
            get { return GetProperty<MinWeighData>(); }
            set
            {
                SetProperty(value);
                RaisePropertyChanged("SelectedMinWeighData");
            }
        }

        public ObservableCollection<MinWeighData> MinWeighDataList
        {
            get { return GetProperty<ObservableCollection<MinWeighData>>(); }
            set
            {
                SetProperty(value);
                RaisePropertyChanged("MinWeighDataList");
            }
        }


        /// <summary>
        /// MethodName, WeighingTolerance and NextMinWeighTestDate are the names
        /// HasMinWeighDataErrors passes to GetErrors. A rename must also update those string
        /// literals.
        /// </summary>
        public string MethodName
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); RaisePropertyChanged("MethodName"); }
        }

        public string WeighingTolerance
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); RaisePropertyChanged("WeighingTolerance"); }
        }

        public string CurrentNextMinWeighTestDate
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); RaisePropertyChanged("CurrentNextMinWeighTestDate"); }
        }

        public DateTime NextMinWeighTestDate
        {
            get { return GetProperty<DateTime>(); }
            set { SetProperty(value); RaisePropertyChanged("NextMinWeighTestDate"); }
        }

        /// <summary>
        /// Registered against the selected data. It is observed by ProceedCommand, so changing the
        /// number of ranges re-evaluates which range fields must be free of errors.
        /// </summary>
        public int RangeCount
        {
            get { return GetProperty<int>(); }
            set { SetProperty(value); RaisePropertyChanged("RangeCount"); }
        }

        /// <summary>
        /// FromValue1 is registered but is neither observed by ProceedCommand nor checked for
        /// errors. Only Tare1 and SmallestNetWeight1 take part in range validation.
        /// </summary>
        public string FromValue1
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); RaisePropertyChanged("FromValue1"); }
        }

        public string Tare1
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); RaisePropertyChanged("Tare1"); }
        }

        public string SmallestNetWeight1
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); RaisePropertyChanged("SmallestNetWeight1"); }
        }

        #region range2

        /// <summary>
        /// Range 2 is validated only when RangeCount is at least 2.
        /// </summary>
        public string FromValue2
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); RaisePropertyChanged("FromValue2"); }
        }

        public string Tare2
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); RaisePropertyChanged("Tare2"); }
        }

        public string SmallestNetWeight2
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); RaisePropertyChanged("SmallestNetWeight2"); }
        }

        #endregion
        #region range3
        /// <summary>
        /// Range 3 is validated only when RangeCount is at least 3. No fourth range exists.
        /// </summary>
        public string FromValue3
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); RaisePropertyChanged("FromValue3"); }
        }

        public string Tare3
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); RaisePropertyChanged("Tare3"); }
        }

        public string SmallestNetWeight3
        {
            get { return GetProperty<string>(); }
            set { SetProperty(value); RaisePropertyChanged("SmallestNetWeight3"); }
        }
        #endregion

        #endregion

        #region View state

        /// <summary>
        /// The method list is shown in the initial state, in both selection states and while a
        /// delete is in progress.
        /// </summary>
        public bool ShowMinWeighList
        {
            get { return _activity.State == LoadMinWeighState.InInitState || _activity.State == LoadMinWeighState.ExistingMinWeighSelected || _activity.State == LoadMinWeighState.CreateMinWeighSelected ||_activity.State == LoadMinWeighState.DeletingMethod; }
        }
        public bool ShowWeighingSettings
        {
            get { return _activity.State == LoadMinWeighState.EnterWeighingSettings || _activity.State == LoadMinWeighState.LoadingWeighingSettings; }
        }
        public bool ShowMinWeighSettings
        {
            get { return _activity.State == LoadMinWeighState.EnterMinWeighValues || _activity.State == LoadMinWeighState.LoadingMinWeighValues; }
        }

        /// <summary>
        /// Reads the settings directly rather than the state. It is raised again on a State change
        /// and after a delete.
        /// </summary>
        public bool ShowCreateNewMinWeigh
        {
            get { return _activity.LoadMinWeighDataSettings.CanCreateNewMinWeigh; }
        }

        /// <summary>
        /// Raised only after a successful delete, not on State changes.
        /// </summary>
        public bool ShowExistingMinWeighMethods
        {
            get { return LoadMinWeighDataSettings.HasExistingMinWeigh; }
        }

        /// <summary>
        /// True only in CreateMinWeighSelected, so the "new method" choice shows as checked exactly
        /// while that state is active.
        /// </summary>
        public bool IsNewMinWeighMethodChecked
        {
            get
            {
                return _activity.State == LoadMinWeighState.CreateMinWeighSelected;
            }
        }

        /// <summary>
        /// An error state takes precedence over the normal state. For example, if ErrorState is
        /// InstrumentBusy, the warning is shown whatever State is. States not listed, such as
        /// ReadyToFinish or LoadingDataFailed, produce an empty instruction. The property is
        /// virtual, so a subclass can replace the text.
        /// </summary>
        public virtual Instruction Instruction
        {
            get
            {
                switch (_activity.ErrorState)
                {
                    case ErrorState.LoadMinWeighFailed:
                    case ErrorState.InstrumentBusy:
                        return new Instruction(Text.LoadMinWeighDataFailedInstruction, InstructionCharacter.Warning);
                    case ErrorState.CommandFailed_L:
                        return new Instruction(Text.LoadMinWeighCommandFailedInstruction, InstructionCharacter.Warning);
                }

                switch (_activity.State)
                {
                    case LoadMinWeighState.SwitchingMode:
                        return new Instruction(Text.SwitchingToUserModeInstruction);
                    case LoadMinWeighState.AwaitingApprovedModeSwitch:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);
                    case LoadMinWeighState.InInitState:
                        return new Instruction(Text.LoadMinWeighInitialInstruction);
                    case LoadMinWeighState.CreateMinWeighSelected:
                        return new Instruction(Text.CreateMinWeighSelectedInstruction);
                    case LoadMinWeighState.ExistingMinWeighSelected:
                        return new Instruction(Text.MinWeighSelectedInstruction);
                    case LoadMinWeighState.EnterWeighingSettings:
                    case LoadMinWeighState.LoadingWeighingSettings:
                        return new Instruction(Text.ReviewWeighingSettingsInstruction);
                    case LoadMinWeighState.EnterMinWeighValues:
                    case LoadMinWeighState.LoadingMinWeighValues:
                        return new Instruction(Text.EnterMinWeighDataInstruction);
                    case LoadMinWeighState.DeletingMethod:
                        return new Instruction(Text.DeletingMinWeigh);
                    default:
                        return new Instruction(string.Empty);
                }
            }
        }

        #endregion
        
        #region Commands

        /// <summary>
        /// In the three selection states, a SelectedMinWeighData Id of 0 keeps Proceed disabled. In
        /// EnterMinWeighValues, any validation error disables it. Every loading state, and any
        /// state not listed, returns false.
        /// </summary>
        private bool CanProceed()
        {
            switch (_activity.State)
            {
                case LoadMinWeighState.InInitState:
                case LoadMinWeighState.CreateMinWeighSelected:
                case LoadMinWeighState.ExistingMinWeighSelected:
                    // Reads the selection from the settings object rather than from the
                    // SelectedMinWeighData property of this class.
                    return LoadMinWeighDataSettings.SelectedMinWeighData.Id != 0;
                case LoadMinWeighState.EnterWeighingSettings:
                    return true;
                case LoadMinWeighState.EnterMinWeighValues:
                    return !HasMinWeighDataErrors();
                default:
                    return false;
            }
        }

        /// <summary>
        /// GetErrors returning anything but null counts as an error. The number of ranges checked
        /// comes from SelectedMinWeighData.RangeCount at the moment of the call.
        /// </summary>
        protected virtual bool HasMinWeighDataErrors()
        {
            if (GetErrors("MethodName") != null || GetErrors("WeighingTolerance") != null || GetErrors("NextMinWeighTestDate") != null)
            {
                return true;
            }

            if(HasMinWeighRangeErrors(SelectedMinWeighData.RangeCount))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks from the highest range down and stops at the first field with errors. For
        /// example, rangesToTest 2 checks Tare2, SmallestNetWeight2, Tare1 and SmallestNetWeight1,
        /// and skips range 3. A value of 0 or less checks nothing and returns false, and any value
        /// above 3 behaves like 3.
        /// </summary>
        protected bool HasMinWeighRangeErrors(int rangesToTest)
        {
            if(rangesToTest >= 3)
            {
                if(GetErrors("Tare3") != null || GetErrors("SmallestNetWeight3") != null)
                {
                    return true;
                }
            }

            if (rangesToTest >= 2)
            {
                if (GetErrors("Tare2") != null || GetErrors("SmallestNetWeight2") != null)
                {
                    return true;
                }
            }

            if (rangesToTest >= 1)
            {
                if (GetErrors("Tare1") != null || GetErrors("SmallestNetWeight1") != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creation needs both the settings' permission and that no delete is in progress.
        /// </summary>
        public bool CanCreate()
        {
            return _activity.LoadMinWeighDataSettings.CanCreateNewMinWeigh && CanDelete();
        }

        /// <summary>
        /// Enabled in every state not excluded here, such as EnterWeighingSettings,
        /// EnterMinWeighValues, ReadyToFinish and LoadingDataFailed.
        /// </summary>
        public bool CanReset()
        {
            return _activity.State != LoadMinWeighState.SwitchingMode &&
                   _activity.State != LoadMinWeighState.AwaitingApprovedModeSwitch &&
                   _activity.State != LoadMinWeighState.Null &&
                   _activity.State != LoadMinWeighState.InInitState &&
                   _activity.State != LoadMinWeighState.CreateMinWeighSelected &&
                   _activity.State != LoadMinWeighState.ExistingMinWeighSelected &&
                   _activity.State != LoadMinWeighState.LoadingWeighingSettings && 
                   _activity.State != LoadMinWeighState.LoadingMinWeighValues &&
                   _activity.State != LoadMinWeighState.DeletingMethod
                ;
        }

        /// <summary>
        /// False only while DeletingMethod is the state. CanCreate and CanSelect reuse it, so
        /// selection and creation lock together with deletion.
        /// </summary>
        public bool CanDelete()
        {
            return _activity.State != LoadMinWeighState.DeletingMethod;
        }


        /// <summary>
        /// Raised on every State change, so bindings to it follow CanDelete.
        /// </summary>
        public bool CanSelect
        {
            get { return CanDelete(); }
        }

        /// <summary>
        /// Both arguments are required. _activity must be assigned before the registrations below,
        /// because they read its settings. The SelectedMinWeighData handler and the per-field
        /// registrations attach to the SelectedMinWeighData object present at this moment.
        /// </summary>
        public LoadMinWeighActivityViewModel(LoadMinWeighActivity activity, IEventNotifier eventNotifier)
        {
            if (activity == null) { throw new ArgumentNullException("activity"); }
            if (eventNotifier == null) { throw new ArgumentNullException("eventNotifier"); }
            _activity = activity;
            _eventNotifier = eventNotifier;
            _activity.PropertyChanged += Activity_PropertyChanged;
            _activity.LoadMinWeighDataSettings.SelectedMinWeighData.PropertyChanged += SelectedMinWeighData_PropertyChanged;
            RegisterProperty<MinWeighData>(_activity.LoadMinWeighDataSettings, "SelectedMinWeighData");
            RegisterProperty<WeighingSetting>(_activity.LoadMinWeighDataSettings, "MinWeighDataList");
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings, "CurrentNextMinWeighTestDate");
            RegisterProperty<DateTime>(_activity.LoadMinWeighDataSettings, "NextMinWeighTestDate");
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, "MethodName");
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, "WeighingTolerance");
            RegisterProperty<int>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, "RangeCount");
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, "FromValue1");
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, "Tare1");
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, "SmallestNetWeight1");
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, "FromValue2");
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, "Tare2");
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, "SmallestNetWeight2");
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, "FromValue3");
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, "Tare3");
            RegisterProperty<string>(_activity.LoadMinWeighDataSettings.SelectedMinWeighData, "SmallestNetWeight3");
            // Each observed property makes the command re-query CanProceed when that property
            // changes. The other three commands observe nothing and are refreshed by hand in
            // Activity_PropertyChanged.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed).ObservesProperty(() => SelectedMinWeighData).ObservesProperty(() => MethodName).ObservesProperty(() => WeighingTolerance).ObservesProperty(() => Tare1).ObservesProperty(() => SmallestNetWeight1).ObservesProperty(() => Tare2).ObservesProperty(() => SmallestNetWeight2).ObservesProperty(() => Tare3).ObservesProperty(() => SmallestNetWeight3).ObservesProperty(() => NextMinWeighTestDate).ObservesProperty(() => RangeCount);
            ResetCommand = new DelegateCommand(Reset, CanReset);
            NewCommand = new DelegateCommand(CreateNewMinWeighMethod, CanCreate);
            DeleteMinWeighCommand = new DelegateCommand(DeleteMinWeigh, CanDelete);
            ConfirmationRequest = new InteractionRequest<IConfirmation>();
        }

        /// <summary>
        /// This is an async void handler, so no exception can reach the command's caller. Every
        /// failure is therefore caught here. Connector and timeout failures also publish
        /// ConnectionRequiredEvent, while other exceptions are only logged.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                await _activity.Proceed();
            }
            catch (PRIRONOR.Calralio.Connector.ConnectorException ce)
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

        /// <summary>
        /// Runs synchronously, and any exception thrown by the activity is not caught here.
        /// </summary>
        private void CreateNewMinWeighMethod()
        {
            _activity.CreateNewMinWeigh();
        }

        /// <summary>
        /// With unsaved data, the reset waits for the user's confirmation. Without it, the reset
        /// runs at once. A TimeoutException is not handled separately here and falls into the
        /// general catch, which only logs.
        /// </summary>
        private async void Reset()
        {
            try
            {
                if (_activity.HasUnsavedData)
                {
                    // The callback runs after the dialog closes, outside the outer try. For that
                    // reason it has its own catch blocks for failures of the awaited reset.
                    ConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.OKCancel)
                    {
                        Title = CoreText.Reset,
                        Content = CoreText.ResetConfirmationMessage
                    },
                    async r =>
                    {
                        // A cancelled confirmation leaves the activity untouched.
                        if (r.Confirmed)
                        {
                            try
                            {
                                await _activity.Reset();
                            }
                            catch (PRIRONOR.Calralio.Connector.ConnectorException ce)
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
                    // Runs immediately because there is nothing to lose.
                    await _activity.Reset();
                }
            }
            catch (PRIRONOR.Calralio.Connector.ConnectorException ce)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ce);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
        #endregion

        /// <summary>
        /// Only State changes are handled. Each one re-queries every command predicate and raises
        /// every state-derived property that the view binds to. ShowExistingMinWeighMethods is not
        /// among them.
        /// </summary>
        private void Activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "State":
                    ProceedCommand.RaiseCanExecuteChanged();
                    NewCommand.RaiseCanExecuteChanged();
                    ResetCommand.RaiseCanExecuteChanged();
                    DeleteMinWeighCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged("ShowMinWeighList");
                    RaisePropertyChanged("ShowWeighingSettings");
                    RaisePropertyChanged("ShowMinWeighSettings");
                    RaisePropertyChanged("ShowCreateNewMinWeigh");
                    RaisePropertyChanged("Instruction");
                    RaisePropertyChanged("ProceedLabel");
                    RaisePropertyChanged("IsNewMinWeighMethodChecked");
                    RaisePropertyChanged("CanSelect");


                    // Each entry into EnterMinWeighValues calls ResetToModelValues, so the
                    // editable fields start from the model each time that step is reached.
                    if (_activity.State == LoadMinWeighState.EnterMinWeighValues)
                    {
                        ResetToModelValues();
                    }
                    break;
            }
        }

        /// <summary>
        /// Reacts only while minimum-weigh values are being entered. A change to one range's tare
        /// re-assigns the next range's tare to itself, which runs that setter again and raises its
        /// PropertyChanged. For example, editing Tare1 refreshes Tare2, and editing Tare2 refreshes
        /// Tare3.
        /// </summary>
        private void SelectedMinWeighData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_activity.State != LoadMinWeighState.EnterMinWeighValues)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case "Tare1":
                    Tare2 = Tare2;
                    break;

                case "Tare2":
                    Tare3 = Tare3;
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// The delete runs inside the confirmation callback, after the outer try has returned. The
        /// outer catches therefore cover only exceptions thrown while raising the request. Failures
        /// of the awaited delete reach only the inner catch, which logs without publishing
        /// ConnectionRequiredEvent.
        /// </summary>
        private void DeleteMinWeigh()
        {
            try
            {
                ConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.OKCancel)
                {
                    Title = Text.DeleteMinWeighMethod,
                    Content = Text.DeleteMinWeighMethodConfirmation,
                },
                async r =>
                {
                    // On cancel, the pending id is cleared, so a later delete starts from null
                    // unless it is set again.
                    if (!r.Confirmed)
                    { 
                        MinWeighIdToDelete = null;
                        return;
                    }

                    try
                    {
                        // Passes the id that was current when the user confirmed.
                        await _activity.DeleteMinWeigh(MinWeighIdToDelete);

                        MinWeighIdToDelete = null;

                        // After a delete, the create permission and the existence of methods may
                        // have changed, so NewCommand and both visibility flags are refreshed. A
                        // State change does not cover these.
                        NewCommand.RaiseCanExecuteChanged();
                        RaisePropertyChanged("ShowCreateNewMinWeigh");
                        RaisePropertyChanged("ShowExistingMinWeighMethods");

                    }
                    catch (Exception e)
                    {
                        Logger.Error(e);
                    }
                });
            }
            catch (PRIRONOR.Calralio.Connector.ConnectorException ce)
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
    }
}
