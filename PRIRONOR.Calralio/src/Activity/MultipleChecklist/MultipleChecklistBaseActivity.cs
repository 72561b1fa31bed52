/*
 * Checklist activity that holds several checklists instead of one. On the first initialize, each
 * entry of the injected multiple checklist is wrapped in a SingleChecklist named by its position.
 * While activated, the activity listens to every option's PropertyChanged and recomputes State. It
 * combines the per-checklist results into one ExecutorResult and writes a titled block per
 * checklist into the report. The base Checklist property returns null; ChecklistList takes its
 * place.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Record;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Activity.MultipleChecklist
{
    public abstract class MultipleChecklistBaseActivity : ChecklistActivity
    {
        private readonly IMultipleBaseChecklist _checklistItems;
        private IEnumerable<ISingleBaseChecklist> _checklistList;

        public IEnumerable<ISingleBaseChecklist> ChecklistList => _checklistList;
        public override IEnumerable<IChecklistItem> Checklist => null;

        /// <summary>
        /// Same characters as BaseActivity.InvalidInputCharacters; a new array is built on each
        /// access.
        /// </summary>
        static char[] _invalidCharacters => new char[] { '\\', '/', ':', '*', '?', '\'', '"', '|', '&', '<', '>' };

        public override IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get
            {
                // The options of the first checklist stand for the whole activity. With no
                // checklists, an empty list is returned.
                if (!ChecklistList.Any())
                {
                    IEnumerable<IChecklistItemOption> empty = new List<IChecklistItemOption>();
                    return empty;
                }

                return this.ChecklistList.First().ChecklistOptions;
            }
        }

        /// <summary>
        /// Unsaved when the remark has text or any checklist reports unsaved data.
        /// </summary>
        public override bool HasUnsavedData => Remark.Length > 0 || ChecklistList.Any(checklist => checklist.HasUnsavedData);

        public MultipleChecklistBaseActivity(IMultipleBaseChecklist checklistItems, IRecordService recordService) : base(
            ChecklistActivityState.Started, recordService)
        {
            if (checklistItems == null)
            {
                throw new ArgumentNullException(nameof(checklistItems));
            }

            _checklistItems = checklistItems;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The list is built only once. Later initialize calls keep the same checklists and
            // their answers, and OnReset clears the answers instead.
            if (_checklistList == null)
            {
                _checklistList = await GetInitializedChecklist(cancellationToken);
            }

            await base.OnInitializeAsync(cancellationToken);
        }

        protected virtual Task<List<ISingleBaseChecklist>> GetInitializedChecklist(CancellationToken cancellationToken)
        {
            var singleChecklists = new List<ISingleBaseChecklist>();
            foreach (var checklist in _checklistItems.ChecklistList)
            {
                // The name is the count before adding, so the checklists are named "0", "1", "2"
                // and so on.
                singleChecklists.Add(new SingleChecklist($"{singleChecklists.Count}", checklist));
            }

            return Task.FromResult(singleChecklists);
        }

        protected override void OnReset()
        {
            foreach(ISingleBaseChecklist singleChecklist in _checklistList)
            {
                singleChecklist.Reset();
            }
        }

        /// <summary>
        /// Must be paired with OnDeactivate, which removes the same handler from the same options.
        /// </summary>
        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            foreach (var checklist in ChecklistList)
            {
                foreach (var item in checklist.Checklist)
                {
                    foreach (var option in item.Options)
                    {
                        option.PropertyChanged += Item_PropertyChanged;
                    }
                }
            }

            return Task.FromResult(0);
        }

        protected override void OnDeactivate()
        {
            foreach (var checklist in ChecklistList)
            {
                foreach (var item in checklist.Checklist)
                {
                    foreach (var option in item.Options)
                    {
                        option.PropertyChanged -= Item_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// The sender and arguments are ignored; the whole state is recomputed from all checklists
        /// on every option change.
        /// </summary>
        protected override void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // As long as any item in any checklist has no checked option, the state is Started;
            // once every item has an answer it becomes ReadyToFinish.
            State = ChecklistList.Any(checklist => checklist.Checklist.Any(item => item.Options.All(option => !option.IsChecked))) ? ChecklistActivityState.Started : ChecklistActivityState.ReadyToFinish;
        }

        protected override ExecutorResult GetExecutorResult()
        {
            // When the first checklist has no options, or there are no checklists, the result is
            // Passed.
            if (ChecklistOptions.Any())
            {
                // For example, {Passed, NoInfo} gives Passed, {Passed, Failed} gives Failed, and
                // {NoInfo, NoInfo} is changed to NoInfo by the check below.
                var executorResult = ChecklistList.All(checklist => checklist.GetExecutorResult() != ExecutorResult.Failed) ? ExecutorResult.Passed : ExecutorResult.Failed;

                if (ChecklistList.All(checklist => checklist.GetExecutorResult() == ExecutorResult.NoInfo))
                {
                    executorResult = ExecutorResult.NoInfo;
                }

                return executorResult;
            }

            return ExecutorResult.Passed;
        }

        protected override void AppendChecklistTable(FormattedResult formattedResult)
        {
            foreach (ISingleBaseChecklist checklist in _checklistList)
            {
                // Checklists without options are left out of the report.
                if (checklist.ChecklistOptions.Any())
                {
                    // The title key is chosen in this order: SectionNameKey if it has text,
                    // otherwise SectionName unless it equals string.Empty, otherwise TitleNameKey.
                    if (!string.IsNullOrEmpty(checklist.SectionNameKey))
                    {
                        formattedResult.AppendTitle(new Title { Key = checklist.SectionNameKey });
                    }
                    else if(checklist.SectionName != string.Empty)
                    {
                        formattedResult.AppendTitle(new Title { Key = checklist.SectionName });
                    }
                    else
                    {
                        formattedResult.AppendTitle(new Title { Key = checklist.TitleNameKey });  
                    }


                    foreach (IChecklistItem item in checklist.Checklist)
                    {
                        // First throws InvalidOperationException if an item has no checked option,
                        // so this relies on every item having been answered.
                        formattedResult.AppendParameter(new ChecklistParameter
                        {
                            Key = item.TextKey,
                            Value = item.Options.First(option => option.IsChecked).NameKey
                        });
                    }
                }
            }
        }

        protected override void AppendRemarks(FormattedResult formattedResult)
        {
            // A parameter with a blank key is added before the remark parameters.
            formattedResult.AppendParameter(new ChecklistParameter() { Key = ""});
            base.AppendRemarks(formattedResult);
        }

        protected override void CheckRemarksValue(string value)
        {
            // The base rules are applied first, then the forbidden characters are rejected.
            base.CheckRemarksValue(value);

            if (value.IndexOfAny(_invalidCharacters) != -1)
            {
                throw new ArgumentException(Properties.Text.NotAllowedCharacters);
            }
        }
    }
}
