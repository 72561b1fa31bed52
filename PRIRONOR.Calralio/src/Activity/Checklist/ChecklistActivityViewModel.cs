/*
 * Binds a ChecklistActivity to a view: it forwards the activity's items and remark, maps the
 * activity's State to what can be edited and which commands may run, and turns the commands into
 * calls on the activity. Each PropertyChanged from the activity is rebroadcast under the view
 * model's own property names and re-queries the commands, so buttons follow state changes caused
 * by ticks, starts, finishes and resets. Validation errors also re-query ProceedCommand, because
 * finishing is blocked while errors exist. Derived classes supply the Instruction and may override
 * proceeding and checking all.
 */
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.Linq;
using Logger = PRIRONOR.Calralio.Logging.Logger;
using ILogger = PRIRONOR.Calralio.Logging.ILogger;
using System.ComponentModel;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Properties;

namespace PRIRONOR.Calralio.Activity.Checklist
{
    public abstract class ChecklistActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private static readonly Logging.ILogger Logger = new Logger();

        private readonly ChecklistActivity _activity;

        public abstract Instruction Instruction { get; }

        public string Name => _activity.Name;

        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        public string Remark
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }
        public string RemarkTitle
        {
            get
            {
                if (_activity.IsRemarkForInternalUseOnly)
                {
                    return Text.RemarksTitleInternalUseOnly;
                }
                return Text.RemarksTitle;
            }
        }
        /// <summary>
        /// Ticking and editing are open only during a run, in Started or ReadyToFinish.
        /// </summary>
        public bool CanEdit => _activity.State == ChecklistActivityState.Started || _activity.State == ChecklistActivityState.ReadyToFinish;
        /// <summary>
        /// Proceed starts from AwaitingStart, and finishes from ReadyToFinish only while the view
        /// has no validation errors.
        /// </summary>
        public virtual bool CanProceed()
        {
            return _activity.State == ChecklistActivityState.AwaitingStart
                || (_activity.State == ChecklistActivityState.ReadyToFinish && !HasErrors)
                ;
        }
        public bool CanReset()
        {
            return _activity.State == ChecklistActivityState.Started || _activity.State == ChecklistActivityState.ReadyToFinish;
        }
        /// <summary>
        /// Repeat is offered once every item is answered, including after Finish.
        /// </summary>
        public bool CanRepeat()
        {
            return _activity.State == ChecklistActivityState.ReadyToFinish || _activity.State == ChecklistActivityState.Finished;
        }

        public IEnumerable<IChecklistItem> Checklist => _activity.Checklist;

        public IEnumerable<IChecklistItemOption> ChecklistOptions => _activity.ChecklistOptions;

        public DelegateCommand ProceedCommand { get; }
        public DelegateCommand ResetCommand { get; }
        public DelegateCommand RepeatCommand { get; }

        public DelegateCommand<IChecklistItemOption> CheckAllCommand { get; }

        public ChecklistActivityViewModel(ChecklistActivity activity)
        {
            if (activity == null)
            {
                throw new ArgumentNullException("activity");
            }

            _activity = activity;
            _activity.PropertyChanged += _activity_PropertyChanged;
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            ResetCommand = new DelegateCommand(Reset, CanReset);
            RepeatCommand = new DelegateCommand(Repeat, CanRepeat);
            // CanCheckAll follows CanEdit, so check-all is disabled outside a run.
            CheckAllCommand = new DelegateCommand<IChecklistItemOption>(CheckAll, CanCheckAll);
            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();

            ErrorsChanged += ChecklistActivityViewModel_ErrorsChanged;
            RegisterProperty<string>(_activity, "Remark");
        }

        private void ChecklistActivityViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty property name means every property changed, so it enters every branch
            // below.
            if (e.PropertyName == "State" || e.PropertyName == "")
            {
                RaisePropertyChanged("Instruction");
                RaisePropertyChanged("ProceedLabel");
                RaisePropertyChanged("CanEdit");
                // Commands re-query their can-execute checks only when told to, so each state
                // change notifies all four.
                ProceedCommand.RaiseCanExecuteChanged();
                ResetCommand.RaiseCanExecuteChanged();
                RepeatCommand.RaiseCanExecuteChanged();
                CheckAllCommand.RaiseCanExecuteChanged();
            }

            if (e.PropertyName == "Checklist" || e.PropertyName == "")
            {
                RaisePropertyChanged("Checklist");
            }

            if (e.PropertyName == "Remark" || e.PropertyName == "")
            {
                RaisePropertyChanged("Remark");
            }
        }

        /// <summary>
        /// Being async void, nothing awaits it, so every exception has to be caught here:
        /// cancellations are dropped silently and anything else is logged. In Starting, Started and
        /// Finished it does nothing.
        /// </summary>
        public virtual async void Proceed()
        {
            try
            {
                switch (_activity.State)
                {
                    case ChecklistActivityState.AwaitingStart:
                        await _activity.StartAsync();
                        break;
                    case ChecklistActivityState.ReadyToFinish:
                        await _activity.Finish();
                        break;
                }
            }
            catch (OperationCanceledException)
            {
                //Do nothing
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void Reset()
        {
            try
            {
                // Confirmation is asked only when the activity reports unsaved data; declining
                // leaves everything unchanged.
                if (_activity.HasUnsavedData)
                {
                    CancelConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.Confirmation) { Title = Text.CancelConfirmationTitle, Content = Text.CancelConfirmationMessage },
                        r =>
                        {
                            if (r.Confirmed)
                            {
                                _activity.Reset();
                                ResetToModelValues();
                            }
                        });
                }
                else
                {
                    _activity.Reset();
                    ResetToModelValues();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        private void Repeat()
        {
                _activity.Repeat();
        }
        public virtual string ProceedLabel
        {
            get
            {
                // Only AwaitingStart shows Start; every other state shows Finish.
                switch (_activity.State)
                {
                    case ChecklistActivityState.AwaitingStart:
                        return Text.Start;
                    default:
                        return Text.Finish;
                }
            }
        }

        /// <summary>
        /// Ticks, in every editable item, the option whose translated Name matches the given one,
        /// so each editable item needs exactly one option with that name. The exclusivity in
        /// ChecklistItemBase then clears each item's other options, and while the activity is
        /// active each tick updates its State; items that are not editable keep their answers.
        /// </summary>
        public virtual void CheckAll(IChecklistItemOption option)
        {
            foreach (var item in Checklist)
            {
                if (item.IsEditable)
                {
                    item.Options.Single(o => o.Name == option.Name).IsChecked = true;
                }
            }
        }

        public bool CanCheckAll(IChecklistItemOption option)
        {
            return CanEdit;
        }

        public bool HasMultipleItems
        {
            get
            {
                return Checklist.Count() > 1;
            }
        }
    }
}
