/*
 * Holds one section of a multi-part checklist. The constructor copies the given items into new
 * ChecklistItems with section-specific identifiers and listens to every option, re-raising any
 * option change as a PropertyChanged named Item_PropertyChanged so an owner can re-check CanFinish
 * and HasUnsavedData. Checklist stays null until Reset publishes the built items, so Reset has to
 * run before any member that reads Checklist. GetExecutorResult scores the section on its own,
 * with Failed outranking Passed.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using Prism.Commands;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PRIRONOR.Calralio.Activity.MultipleChecklist
{
    public abstract class SingleBaseChecklist : ObservableObject, ISingleBaseChecklist
    {
        private readonly IEnumerable<IChecklistItemOption> _checklistOptions;
        private IEnumerable<IChecklistItem> _items;

        /// <summary>
        /// Built once in the constructor; Reset republishes this same list, so it does not clear
        /// any ticks.
        /// </summary>
        private readonly IEnumerable<IChecklistItem> _checklistItems;

        public IEnumerable<IChecklistItemOption> ChecklistOptions => _checklistOptions;
        public IEnumerable<IChecklistItem> Checklist => _items;

        public DelegateCommand<IChecklistItemOption> CheckAllCommand { get; }

        public string TableIdForReport { get; }
        public string Column1TitleForReport { get; }
        public string Column2TitleForReport { get; }
        public bool IsExpanded { get; }
        public string SectionName { get; }
        public string SectionNameKey { get; set; }
        public string Title => Localization.LocalizationManager.Translate(TitleNameKey);
        public string TitleNameKey { get; }
        public bool ShowTitle { get; }
        public bool CanFinish
        {
            get
            {
                bool canFinish = true;

                // With no answer set the section can always finish; otherwise every item needs a
                // tick, so an item without options blocks finishing.
                if (ChecklistOptions.Any())
                {
                    canFinish = Checklist.All(item => item.Options.Any(option => 
                    option.IsChecked));
                }

                return canFinish;
            }
        }

        public bool HasUnsavedData => Checklist.Any(item => item.Options.Any(option => option.IsChecked));

        public SingleBaseChecklist(string identifier, IChecklistItems checklistItems) : this(identifier, checklistItems, "", "", "", "", false) { }

        public SingleBaseChecklist(string identifier, IChecklistItems checklistItems, 
            string tableIdForReport, string column1TitleForReport = "", string column2TitleForReport = "", string sectionName = "", bool isExpanded = false)
        {
            var items = new List<IChecklistItem>();
            foreach (var item in checklistItems.Checklist)
            {
                // Example: identifier "S1", item identifier "Q" and the third item give "S1Q3";
                // the number is the item's 1-based position in the section.
                var identifierItem = string.Format("{0}{1}{2}", identifier, item.Identifier, items.Count + 1);
                // The new item shares the source item's option objects, so a tick made here also
                // shows through the source item.
                var checklistItem = new ChecklistItem(item.Index, identifierItem, item.TextKey, item.Options, item.IsEditable);
                foreach (var option in checklistItem.Options)
                {
                    option.PropertyChanged += new PropertyChangedEventHandler(Item_PropertyChanged);
                }

                items.Add(checklistItem);
            }

            _checklistOptions = checklistItems.Options;
            _checklistItems = items;
            TableIdForReport = tableIdForReport;
            SectionName = sectionName;
            TitleNameKey = checklistItems.TitleNameKey;
            Column1TitleForReport = column1TitleForReport;
            Column2TitleForReport = column2TitleForReport;
            ShowTitle = checklistItems.ShowTitle;
            IsExpanded = isExpanded;
            CheckAllCommand = new DelegateCommand<IChecklistItemOption>(CheckAll);
        }

        public void Reset()
        {
            _items = _checklistItems;
        }

        public void CheckAll(IChecklistItemOption option)
        {
            foreach (var item in Checklist)
            {
                // Unlike the activity view model's CheckAll, this ticks every item, whether
                // editable or not.
                item.Options.Single(o => o.Name == option.Name).IsChecked = true;
            }
        }

        public ExecutorResult GetExecutorResult()
        {
            if (ChecklistOptions.Any())
            {
                // An item with nothing ticked counts for neither result. Example: Passed,
                // NotAvailable, Failed give Failed; Passed and NotAvailable give Passed; only
                // NotAvailable or Attention, or nothing ticked, give NoInfo.
                if (Checklist.Any(item => item.Options.SingleOrDefault(option => option.IsChecked)?.RelatedResult == ExecutorResult.Failed))
                    return ExecutorResult.Failed;
                if (Checklist.Any(item => item.Options.SingleOrDefault(option => option.IsChecked)?.RelatedResult == ExecutorResult.Passed))
                    return ExecutorResult.Passed;

                return ExecutorResult.NoInfo;
            }

            return ExecutorResult.Passed;
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The option's own property name is dropped; listeners only learn that some option
            // changed.
            RaisePropertyChanged("Item_PropertyChanged");
        }
    }
}
