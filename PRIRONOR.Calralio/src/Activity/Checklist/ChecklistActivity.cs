/*
 * Runs one checklist step from start to a stored record, tracking the run in State through
 * AwaitingStart, Starting, Started, ReadyToFinish and Finished. While the activity is active,
 * every option's PropertyChanged feeds Item_PropertyChanged, which sets Started or ReadyToFinish
 * from which items are answered. Finish and Repeat then score the answers with GetExecutorResult
 * and write them through the record service in CreateRecord. Reset, cancel and repeat all go
 * through InternalReset, which clears the remark and lets derived classes replace the items in
 * OnReset. Derived classes supply Checklist and ChecklistOptions and may override the hooks in the
 * Hooks region.
 */
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using Prism.Commands;
using Logger = PRIRONOR.Calralio.Logging.Logger;
using ILogger = PRIRONOR.Calralio.Logging.ILogger;
using PRIRONOR.Calralio.Activity.Checklist;
using Prism.Interactivity.InteractionRequest;
using System.Threading;
using PRIRONOR.Calralio.Properties;


namespace PRIRONOR.Calralio.Activity.Checklist
{
    public abstract class ChecklistActivity : BaseActivity
    {
        #region State

        private string _remark = "";
        private ChecklistActivityState _state;
        /// <summary>
        /// True between activation and deactivation; InternalReset reads it to decide whether to
        /// move the option handlers, so no handler is attached while the activity is inactive.
        /// </summary>
        private bool _watching;

        private readonly Record.IRecordService _recordService;
        /// <summary>
        /// Optional; when it is null, Finish skips AddReportBinEntry.
        /// </summary>
        private ICustomerReportFileHandler _CustomerReportFileHandler;

        /// <summary>
        /// The items shown and scored; OnReset may replace them, which is why InternalReset reads
        /// this property both before and after the hook.
        /// </summary>
        public abstract IEnumerable<IChecklistItem> Checklist { get; }

        /// <summary>
        /// The answer set shared by the items; when it is empty nothing needs ticking, so
        /// StartAsync, Reset and Repeat go straight to ReadyToFinish and GetExecutorResult returns
        /// Passed.
        /// </summary>
        public abstract IEnumerable<IChecklistItemOption> ChecklistOptions { get; }
        public virtual string Remark
        {
            get => _remark;
            set
            {
                // Validation runs before the comparison, so an over-long value throws and never
                // reaches the field or the change notification.
                CheckRemarksValue(value);
                if (value != _remark)
                {
                    _remark = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Fixed at construction to AwaitingStart or Started; decides whether Reset and cancel
        /// return to a start screen or go straight back into the run.
        /// </summary>
        private ChecklistActivityState InitialState { get; }
        public ChecklistActivityState State
        {
            get => _state;
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged();
                }
            }
        }
        public override bool HasUnsavedData
        {
            get
            {
                // Checked first: before a start nothing counts as unsaved, not even a typed
                // remark.
                if (State == ChecklistActivityState.AwaitingStart)
                    return false;
                if (Remark.Length > 0)
                    return true;

                if (Checklist.Any(item => item.Options.Any(option => option.IsChecked))) return true;

                // A finished run counts as unsaved even with no remark and no ticks, for example a
                // checklist without options.
                if (State == ChecklistActivityState.Finished)
                    return true;

                return false;
            }
        }

        public ChecklistActivity(ChecklistActivityState initialState, Record.IRecordService recordService)
        {
            if (recordService == null)
            {
                throw new ArgumentNullException("recordService");
            }

            // Only AwaitingStart and Started are valid first states; any other value throws, so a
            // run can never begin in Starting, ReadyToFinish or Finished.
            switch (initialState)
            {
                case ChecklistActivityState.AwaitingStart:
                case ChecklistActivityState.Started:
                    InitialState = initialState;
                    _recordService = recordService;
                    _state = InitialState;
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Resetting before the base initialization puts State at its starting value and clears
            // the remark and answers.
            Reset();
            return base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Handlers are attached on activation and removed on deactivation, so state follows ticks
        /// only while active; a reset while active moves them to the items it puts in place.
        /// </summary>
        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Set before the handlers are attached, so any InternalReset from here on moves them
            // to the items OnReset puts in place.
            _watching = true;
            foreach (var item in Checklist)
            {
                foreach (var option in item.Options)
                {
                    option.PropertyChanged += Item_PropertyChanged;
                }
            }
            return base.OnActivateAsync(cancellationToken);
        }

        protected override void OnDeactivate()
        {
            _watching = false;
            foreach (var item in Checklist)
            {
                foreach (var option in item.Options)
                {
                    option.PropertyChanged -= Item_PropertyChanged;
                }
            }
            base.OnDeactivate();
        }

        protected virtual void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // State follows the answers: Started while any item that has options has none ticked,
            // otherwise ReadyToFinish, and items without options never block. Example: with three
            // items, two ticked gives Started and ticking the third gives ReadyToFinish. Any
            // property change of an option triggers the recount, including a sibling being
            // cleared.
            State = Checklist.Any(item => item.Options.Any() && item.Options.All(option => !option.IsChecked)) ? ChecklistActivityState.Started : ChecklistActivityState.ReadyToFinish;
        }

        public async Task StartAsync()
        {
            // Only activities created in AwaitingStart can be started, and only from AwaitingStart
            // or, for another run, from Finished.
            if ((State != ChecklistActivityState.AwaitingStart && State != ChecklistActivityState.Finished) || InitialState != ChecklistActivityState.AwaitingStart)
            {
                throw new InvalidOperationException();
            }
            
            // Coming from Finished, the previous answers and remark are cleared first.
            if (State != ChecklistActivityState.AwaitingStart)
            {
                Reset();
            }

            CurrentTask = OnStartAsync(CancellationTokenSource.Token);

            // Starting is shown only when OnStartAsync has not already completed, so the default
            // synchronous hook goes straight to the resulting state.
            if (!CurrentTask.IsCompleted)
            {
                State = ChecklistActivityState.Starting;
            }
            // If the hook faults or is canceled, the exception surfaces here and the final state
            // assignment is not reached.
            await CurrentTask;

            State = ChecklistOptions.Any() ? ChecklistActivityState.Started : ChecklistActivityState.ReadyToFinish;
        }

        protected override Task OnCancelAsync()
        {
            // Only an interrupted run is marked Canceled; canceling in AwaitingStart or Finished
            // keeps the current Result.
            if (State == ChecklistActivityState.Started || State == ChecklistActivityState.Starting || State == ChecklistActivityState.ReadyToFinish)
            {
                Result = ExecutorResult.Canceled;
            }

            InternalReset();
            // InternalReset is used here instead of Reset, so an activity created in Started
            // returns to Started even when there are no options.
            State = InitialState;
            return base.OnCancelAsync();
        }

        public virtual Task Finish()
        {
            // Finishing needs every item with options answered, which Item_PropertyChanged signals
            // with ReadyToFinish.
            if (State != ChecklistActivityState.ReadyToFinish)
            {
                throw new InvalidOperationException();
            }

            // Result is computed before the record is written and before RaiseCompleted, so both
            // see the final result.
            Result = GetExecutorResult();
            CreateRecord();

            if (_CustomerReportFileHandler != null)
            {
                AddReportBinEntry(_CustomerReportFileHandler);
            }
            
            State = ChecklistActivityState.Finished;
            RaiseCompleted();
            return Task.FromResult(0);
        }

        protected virtual void CreateRecord()
        {
            // Each record is keyed by the concrete type's full name and holds one formatted part:
            // title, answer rows, then remarks.
            _recordService.StartRecord(GetType().FullName);

            var formattedResult = new FormattedResult();
            formattedResult.AppendTitle(new Title(){Key = "Base:Results"});

            AppendChecklistTable(formattedResult);

            AppendRemarks(formattedResult);

            _recordService.AppendPart(formattedResult);

            _recordService.FinishRecord(null);
        }

        public void Reset()
        {
            InternalReset();
            // An activity created in AwaitingStart returns to its start state; otherwise the run
            // resumes at once, in ReadyToFinish when there are no options to tick.
            if (InitialState == ChecklistActivityState.AwaitingStart)
            {
                State = ChecklistActivityState.AwaitingStart;

                return;
            }

            State = ChecklistOptions.Any() ? ChecklistActivityState.Started : ChecklistActivityState.ReadyToFinish;
        }
        
        private void InternalReset()
        {
            // Handlers come off the current options before OnReset, which may replace the items,
            // and go onto the resulting options afterwards; while inactive an empty sequence is
            // used so nothing is attached.
            foreach (var option in (_watching ? Checklist : Enumerable.Empty<IChecklistItem>()).SelectMany(item => item.Options))
            {
                option.PropertyChanged -= Item_PropertyChanged;
            }

            OnReset();

            foreach (var option in (_watching ? Checklist : Enumerable.Empty<IChecklistItem>()).SelectMany(item => item.Options))
            {
                option.PropertyChanged += Item_PropertyChanged;
            }

            Remark = "";
            // Raised explicitly because the setter stays silent when the remark was already empty.
            RaisePropertyChanged("Remark");

            // Tells views to re-read the items, which OnReset may have replaced.
            RaisePropertyChanged("Checklist");
        }

        public void Repeat()
        {
            // Writes a record of the current answers and starts a fresh run in place, without
            // passing through Finished or raising Completed; State is not checked here, so the
            // view model's CanRepeat is what guards it.
            Result = GetExecutorResult();

            CreateRecord();
            
            InternalReset();
            State = ChecklistOptions.Any() ? ChecklistActivityState.Started : ChecklistActivityState.ReadyToFinish;
        }

        #endregion

        #region Hooks

        // Can be implemented by derived classes:

        protected virtual Task OnStartAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(0);
        }

        protected virtual void OnReset()
        {
        }

        protected virtual ExecutorResult GetExecutorResult()
        {
            // Scores only items that have options, each expected to have exactly one ticked
            // option. Example: answers Passed, NotAvailable, Failed give Failed; Passed,
            // NotAvailable give Passed; NotAvailable, NotAvailable first give Passed and are then
            // turned into NoInfo.
            if (ChecklistOptions.Any())
            {
                var result = Checklist.Where(item => item.Options.Any()).All(item => item.Options.Single(option => option.IsChecked).RelatedResult != ExecutorResult.Failed)
                    ? ExecutorResult.Passed
                    : ExecutorResult.Failed;

                if (Checklist.Where(item => item.Options.Any()).All(item => item.Options.Single(option => option.IsChecked).RelatedResult == ExecutorResult.NotAvailable))
                {
                    result = ExecutorResult.NoInfo;
                }

                return result;
            }

            return ExecutorResult.Passed;
        }

        protected virtual void AppendChecklistTable(FormattedResult formattedResult)
        {
            foreach (var item in Checklist)
            {
                // One row per answerable item, holding the item's text key and the untranslated
                // name key of its ticked option.
                if(item.Options.Any())
                formattedResult.AppendParameter(new ChecklistParameter() { Key = item.TextKey, Value = item.Options.First(option => option.IsChecked).NameKey });
            }
        }

        protected virtual void AppendRemarks(FormattedResult formattedResult)
        {
            // The remark row is written on every record, empty or not.
            formattedResult.AppendParameter(new ChecklistParameter() { Key = "Base:RemarksTitle", Value = Remark });
        }

        protected virtual void CheckRemarksValue(string value)
        {
            // Remarks are limited to 300 characters: 300 is accepted and 301 throws.
            if (value.Length > 300)
            {
                throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, 300));
            }
        }

        public virtual void SetCustomerReportFileHandler(ICustomerReportFileHandler customerReportFileHandler)
        {
            // Null is allowed and turns off the report entry in Finish.
            _CustomerReportFileHandler = customerReportFileHandler;
        }

        /// <summary>
        /// Empty by default; Finish calls it after the record is written, and only when a handler
        /// was set.
        /// </summary>
        protected virtual void AddReportBinEntry(ICustomerReportFileHandler CustomerReportFileHandler)
        {
        }
        #endregion
    }
}
