/*
 * Presents one calibration activity to a WPF view by turning the activity's State and Mode into
 * labels, instructions, flags and descriptions, and by exposing four Prism commands whose
 * availability also follows State. Commands call into the activity (Finish, TransferOrder,
 * TransferResults, CreateFakeOrder, Delete), and the activity's PropertyChanged event comes back
 * through a handler that re-raises CanExecuteChanged and PropertyChanged for bindings. The two
 * file paths are registered against the activity in the base class, and their validation errors
 * decide whether Proceed is enabled. The delete confirmation and the newer-order warning reach the
 * view through Prism interaction requests, not direct dialogs.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using PRIRONOR.Calralio.Checkweigher.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.Checkweigher.Calibration
{
    /// <summary>
    /// Maps the activity's state to button labels, instructions and command availability. Every
    /// derived property depends on State, so all of them are re-raised whenever State changes.
    /// </summary>
    public class CalibrationActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly CalibrationActivity _activity;
        /// <summary>
        /// Each instance creates its own logger, which only the catch block in Proceed writes to.
        /// </summary>
        private readonly ILogger _logger = new Logger();
        /// <summary>
        /// Keeps the newer-order warning to one queued dispatch per loaded order; the Order getter
        /// sets it, and a Calibration change on the activity clears it.
        /// </summary>
        private bool _newerOrderNotificationQueued;

        public CalibrationActivityViewModel(CalibrationActivity activity)
        {
            _activity = activity;
            // The activity is dereferenced at once, so it must not be null; from here on every
            // State, Calibration and file path change on the activity reaches the handler below.
            _activity.PropertyChanged += _activity_PropertyChanged;
            // Prism's DelegateCommand does not requery by itself, so these predicates are
            // re-evaluated only when the handler below calls RaiseCanExecuteChanged.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            SuspendCommand = new DelegateCommand(Suspend, CanSuspend);
            CreateCommand = new DelegateCommand(Create, CanCreate);
            DeleteCommand = new DelegateCommand(Delete, CanDelete);
            // The view reacts to these requests; Raise on them shows the notification or
            // confirmation and, for Delete, hands the operator's answer back in a callback.
            NewerOrderNotificationRequest = new InteractionRequest<INotification>();
            DeleteConfirmationRequest = new InteractionRequest<IConfirmation>();
            // The file paths are validated through the activity's setters, whose ArgumentException
            // in manual mode shows up as a validation error here.
            RegisterProperty<string>(_activity, "OrderExportFile");
            RegisterProperty<string>(_activity, "ResultImportFile");
        }

        public DelegateCommand ProceedCommand { get; }
        public DelegateCommand SuspendCommand { get; }
        public DelegateCommand CreateCommand { get; }
        public DelegateCommand DeleteCommand { get; }

        /// <summary>
        /// The same test as CanSuspend, so the suspend button's visibility and the command's
        /// availability agree.
        /// </summary>
        public bool IsSuspensible => _activity.State == CalibrationActivityState.OrderTransferred;

        /// <summary>
        /// Export and import pickers are offered only in Manual mode, in the same states where
        /// CanProceed checks that path's validation errors.
        /// </summary>
        public bool CanSelectExportFile => _activity.Mode == CalibrationActivityMode.Manual &&
                                           _activity.State == CalibrationActivityState.OrderReady;

        public bool CanSelectImportFile => _activity.Mode == CalibrationActivityMode.Manual &&
                                           _activity.State == CalibrationActivityState.OrderTransferred;

        /// <summary>
        /// True in every state except NoOrder, including OrderExpired and the failure states.
        /// </summary>
        public bool HasOrder => _activity.State != CalibrationActivityState.NoOrder;

        public bool HasNoOrder => _activity.State == CalibrationActivityState.NoOrder;

        public bool HasResult => _activity.State == CalibrationActivityState.ResultsTransferred;

        public InteractionRequest<INotification> NewerOrderNotificationRequest { get; }
        public InteractionRequest<IConfirmation> DeleteConfirmationRequest { get; }

        public string OrderExportFile
        {
            // The name must match the string registered in the constructor, because reads and
            // writes go through the base class under that name.
            get { return GetProperty<string>("OrderExportFile"); }
            set { SetProperty("OrderExportFile", value); }
        }

        public string ResultImportFile
        {
            get { return GetProperty<string>("ResultImportFile"); }
            set { SetProperty("ResultImportFile", value); }
        }

        /// <summary>
        /// Reading the order while a newer one exists queues the warning at ApplicationIdle
        /// priority, so it is shown after binding completes rather than in the middle of the
        /// getter.
        /// </summary>
        public Calibration Order
        {
            get
            {
                // Example: when the first binding read finds HasNewerOrder true and the flag
                // false, it sets the flag and queues one warning; later reads return the
                // calibration without queueing again until a new Calibration clears the flag.
                if (_activity.HasNewerOrder && !_newerOrderNotificationQueued)
                {
                    _newerOrderNotificationQueued = true;
                    // CheckForNewerOrder tests HasNewerOrder again at dispatch time, so no warning
                    // appears if the condition cleared while the call was queued.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, (Action) (() => { CheckForNewerOrder(); }));
                }
                return _activity.Calibration;
            }
        }

        public string ProceedLabel
        {
            get
            {
                // States that end the activity show Finish; every other state shows Next, even
                // those where CanProceed keeps the command disabled.
                switch (_activity.State)
                {
                    case CalibrationActivityState.NoOrder:
                    case CalibrationActivityState.OrderExpired:
                    case CalibrationActivityState.ResultsTransferred:
                        return Calralio.Properties.Text.Finish;
                    default:
                        return Calralio.Properties.Text.Next;
                }
            }
        }

        public Instruction Instruction
        {
            get
            {
                // Only OrderReady and OrderTransferred depend on Mode, because in Manual mode the
                // operator must handle the exchange files.
                switch (_activity.State)
                {
                    case CalibrationActivityState.NoOrder:
                        return new Instruction(CheckweigherText.NoOrderInstruction, InstructionCharacter.Problem);
                    case CalibrationActivityState.OrderReady:
                        if (_activity.Mode == CalibrationActivityMode.Manual)
                            return new Instruction(CheckweigherText.OrderReadyManualInstruction);
                        return new Instruction(CheckweigherText.OrderReadyOnlineInstruction);
                    case CalibrationActivityState.OrderTransferring:
                        return new Instruction(CheckweigherText.OrderTransferringInstruction);
                    case CalibrationActivityState.OrderTransferred:
                        if (_activity.Mode == CalibrationActivityMode.Manual)
                            return new Instruction(CheckweigherText.OrderTransferredManualInstruction);
                        return new Instruction(CheckweigherText.OrderTransferredOnlineInstruction);
                    case CalibrationActivityState.OrderTransferFailed:
                        return new Instruction(CheckweigherText.OrderTransferFailedInstruction, InstructionCharacter.Problem);
                    case CalibrationActivityState.CheckingForResults:
                        return new Instruction(CheckweigherText.ResultsTransferringInstruction);
                    case CalibrationActivityState.NoResultsAvailable:
                        return new Instruction(CheckweigherText.NoResultsAvailableInstruction, InstructionCharacter.Problem);
                    case CalibrationActivityState.ResultsTransferred:
                        return new Instruction(CheckweigherText.ResultsTransferredInstruction, InstructionCharacter.Success);
                    case CalibrationActivityState.ResultTransferFailed:
                        return new Instruction(CheckweigherText.ResultTransferFailedInstruction, InstructionCharacter.Problem);
                    case CalibrationActivityState.OrderExpired:
                        return new Instruction(CheckweigherText.OrderExpiredInstruction, InstructionCharacter.Problem);
                }

                // Reached only for a State value none of the cases match; the binding then
                // receives null.
                return null;
            }
        }

        public string OrderStateDescription
        {
            get
            {
                // NoResultsAvailable is grouped with OrderTransferred because the order is still
                // pending; the transferring, failed and NoOrder states fall to the empty default.
                switch (_activity.State)
                {
                    case CalibrationActivityState.OrderExpired:
                        return "Order is expired";
                    case CalibrationActivityState.OrderReady:
                        return "Order received from MiraCal";
                    case CalibrationActivityState.OrderTransferred:
                    case CalibrationActivityState.NoResultsAvailable:
                        return "Order is pending on checkweigher";
                    case CalibrationActivityState.ResultsTransferred:
                        return "Order is finished";
                    default:
                        return "";
                }
            }
        }

        public string ResultStateDescription
        {
            get
            {
                // Only ResultsTransferred has a result to describe; every other state gives an
                // empty string.
                switch (_activity.State)
                {
                    case CalibrationActivityState.ResultsTransferred:
                        return "Result is exported to MiraCal";
                    default:
                        return "";
                }
            }
        }

        public string Name => _activity.Name;

        private void CheckForNewerOrder()
        {
            if (_activity.HasNewerOrder)
            {
                // Notification mode offers only the accept button and Raise gets no callback, so
                // the operator's answer changes nothing; the suspended order stays until Delete is
                // used.
                var confirmation = new Confirmation(Confirmation.ConfirmationMode.Notification)
                {
                    Title = "Newer order exists",
                    Content = "A newer order than the suspended one exists. You may continue with the suspended order or delete it to proceed with the newer order.",
                    AcceptLabel = Calralio.Properties.Text.Ok
                };
                NewerOrderNotificationRequest.Raise(confirmation);
            }
        }

        /// <summary>
        /// Proceed is blocked while a required file path has validation errors, and also during the
        /// transferring and checking states.
        /// </summary>
        private bool CanProceed()
        {
            // Example: in OrderReady with an invalid export path, GetErrors returns something
            // non-null and Proceed is disabled; a valid path makes the handler below raise
            // CanExecuteChanged, and GetErrors now returning null enables it.
            switch (_activity.State)
            {
                case CalibrationActivityState.OrderReady:
                    return GetErrors("OrderExportFile") == null;
                case CalibrationActivityState.OrderTransferred:
                    return GetErrors("ResultImportFile") == null;
                case CalibrationActivityState.NoOrder:
                case CalibrationActivityState.OrderExpired:
                case CalibrationActivityState.NoResultsAvailable:
                case CalibrationActivityState.ResultsTransferred:
                case CalibrationActivityState.ResultTransferFailed:
                    return true;
                // OrderTransferring, CheckingForResults and OrderTransferFailed land here, so
                // Proceed is disabled while a transfer runs.
                default:
                    return false;
            }
        }

        /// <summary>
        /// async void because it is a command handler. Every exception must be caught here or it
        /// would crash the dispatcher. Failures are only logged, because the activity has already
        /// moved to a state that shows the problem.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                // State is read once at the start; the awaited calls change it, and the handler
                // below refreshes the commands as that happens.
                switch (_activity.State)
                {
                    case CalibrationActivityState.NoOrder:
                    case CalibrationActivityState.OrderExpired:
                    case CalibrationActivityState.ResultsTransferred:
                        _activity.Finish();
                        break;
                    case CalibrationActivityState.OrderReady:
                    // OrderTransferFailed is never set by the activity and TransferOrder rejects
                    // it, so this case ends in a logged InvalidOperationException.
                    case CalibrationActivityState.OrderTransferFailed:
                        await _activity.TransferOrder();
                        break;
                    case CalibrationActivityState.OrderTransferred:
                    case CalibrationActivityState.NoResultsAvailable:
                    case CalibrationActivityState.ResultTransferFailed:
                        await _activity.TransferResults();
                        break;

                    // These do nothing, and CanProceed already disables the command in both
                    // states.
                    case CalibrationActivityState.OrderTransferring:
                    case CalibrationActivityState.CheckingForResults:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; the stack trace and exception type are dropped.
                _logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Forwards the activity's changes to bindings. File path changes affect only CanProceed,
        /// through validation.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every derived property and command predicate depends on State, so all of them are
            // refreshed together; the file path properties are re-raised too, so bindings read
            // them and their validation again.
            if (e.PropertyName == "State")
            {
                ProceedCommand.RaiseCanExecuteChanged();
                SuspendCommand.RaiseCanExecuteChanged();
                DeleteCommand.RaiseCanExecuteChanged();
                CreateCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged("Instruction");
                RaisePropertyChanged("ProceedLabel");
                RaisePropertyChanged("IsSuspensible");
                RaisePropertyChanged("CanSelectExportFile");
                RaisePropertyChanged("CanSelectImportFile");
                RaisePropertyChanged("OrderExportFile");
                RaisePropertyChanged("ResultImportFile");
                RaisePropertyChanged("HasOrder");
                RaisePropertyChanged("HasNoOrder");
                RaisePropertyChanged("HasResult");
                RaisePropertyChanged("OrderStateDescription");
                RaisePropertyChanged("ResultStateDescription");
            }

            if (e.PropertyName == "Calibration")
            {
                // A newly loaded order warns again if newer orders exist.
                _newerOrderNotificationQueued = false;
                // Re-raising Order makes the binding call the getter again, and that call queues a
                // new warning if needed.
                RaisePropertyChanged("Order");
            }

            // A path change can add or clear a validation error, and CanProceed reads those errors
            // in OrderReady and OrderTransferred.
            if (e.PropertyName == "OrderExportFile" || e.PropertyName == "ResultImportFile")
                ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Finish keeps a transferred order, so a suspended order is picked up again as pending on
        /// the next start.
        /// </summary>
        private void Suspend()
        {
            // The same call Proceed makes in its finishing states; CanSuspend limits this path to
            // OrderTransferred.
            _activity.Finish();
        }

        private bool CanSuspend()
        {
            return _activity.State == CalibrationActivityState.OrderTransferred;
        }

        private async void Create()
        {
            try
            {
                await _activity.CreateFakeOrder();
            }
            catch
            {
            }
        }

        private bool CanCreate()
        {
            // Creating an order is allowed in every state, and no state change needs to refresh
            // it.
            return true;
        }

        private void Delete()
        {
            // Deletes only after the operator confirms in the callback.
            DeleteConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.Confirmation)
            {
                Title = CheckweigherText.DeleteConfirmationTitle,
                Content = CheckweigherText.DeleteConfirmationMessage
            },
                r =>
                {
                    // Cancelling the dialog leaves Confirmed false, so the order and state stay
                    // unchanged.
                    if (r.Confirmed)
                        _activity.Delete();
                });
        }

        private bool CanDelete()
        {
            // A finished order with transferred results cannot be deleted here.
            return HasOrder && _activity.State != CalibrationActivityState.ResultsTransferred;
        }
    }
}
