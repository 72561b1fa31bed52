/*
 * Holds one checklist built from an IChecklistItems template. The constructor turns each template
 * entry into a ChecklistItem with its own step identifier and subscribes to that item's option
 * change events. Checklist exposes those items only after Reset has copied them into _items.
 * CanFinish, HasUnsavedData and GetExecutorResult derive their answers from which options are
 * checked, and CheckAllCommand marks the same-named option in every item.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.Localization;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.MultipleChecklist
{
    public class SingleChecklist : ObservableObject, ISingleChecklist
    {
        private readonly IEnumerable<IChecklistItemOption> _checklistOptions;
        /// <summary>
        /// Set only by Reset; Checklist returns it.
        /// </summary>
        private IEnumerable<IChecklistItem> _items;

        private readonly IEnumerable<IChecklistItem> _checklistItems;

        public IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get { return _checklistOptions; }
        }

        public IEnumerable<IChecklistItem> Checklist
        {
            get { return _items; }
        }

        public DelegateCommand<IChecklistItemOption> CheckAllCommand { get; }

        public string TableIdForReport { get; }

        public bool IsExpanded { get; }

        public string SectionName { get; }

        public string Title
        {
            get { return LocalizationManager.Translate(TitleNameKey); }
        }

        public string TitleNameKey { get; }

        public bool ShowTitle { get; }

        public IModuleData ModuleData { get; }

        /// <summary>
        /// True when there are no options; otherwise every item needs at least one checked option.
        /// </summary>
        public bool CanFinish
        {
            get
            {
                var canFinish = true;
                if (ChecklistOptions.Any())
                {
                    canFinish = Checklist.All(item => item.Options.Any(option => option.IsChecked));
                }
                return canFinish;
            }
        }

        public bool HasUnsavedData
        {
            get { return Checklist.Any(item => item.Options.Any(option => option.IsChecked)); }
        }

        public SingleChecklist(string identifier, IChecklistItems checklistItems, IModuleData moduleData)
            : this(identifier, checklistItems, moduleData, "")
        { }

        public SingleChecklist(string identifier, IChecklistItems checklistItems, IModuleData moduleData, string tableIdForReport, string sectionName = "", bool isExpanded = false)
        {
            var items = new List<IChecklistItem>();
            foreach (var checklistItem in checklistItems.Checklist)
            {
                // Joins the identifier, the template identifier and the 1-based position. For
                // identifier "1", template identifier "A" and the first item this gives "1A1".
                var stepIdentifier = string.Format("{0}{1}{2}", identifier, checklistItem.Identifier, items.Count + 1);
                var item = new ChecklistItem(checklistItem.Index, stepIdentifier, checklistItem.TextKey, checklistItem.Options, checklistItem.IsEditable);
                foreach (var option in item.Options)
                {
                    // Each option change is re-raised as this object's own PropertyChanged.
                    option.PropertyChanged += Item_PropertyChanged;
                }
                items.Add(item);
            }
            _checklistOptions = checklistItems.Options;
            _checklistItems = items;
            TableIdForReport = tableIdForReport;
            SectionName = sectionName;
            TitleNameKey = checklistItems.TitleNameKey;
            ShowTitle = checklistItems.ShowTitle;
            IsExpanded = isExpanded;
            ModuleData = moduleData;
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
                // Single throws if an item has no option with that name, or more than one.
                item.Options.Single(o => o.Name == option.Name).IsChecked = true;
            }
        }

        public ExecutorResult GetExecutorResult()
        {
            if (ChecklistOptions.Any())
            {
                // Fail wins over Success: one checked option with a Fail result makes the whole
                // checklist Fail. SingleOrDefault throws if an item has more than one checked
                // option, and items with none checked are ignored.
                if (Checklist.Any(item => item.Options.SingleOrDefault(option => option.IsChecked)?.RelatedResult == ExecutorResult.Fail))
                {
                    return ExecutorResult.Fail;
                }

                if (Checklist.Any(item => item.Options.SingleOrDefault(option => option.IsChecked)?.RelatedResult == ExecutorResult.Success))
                {
                    return ExecutorResult.Success;
                }
                
                // Reached when no checked option carries a Fail or Success result.
                return ExecutorResult.Unknown;
            }
            return ExecutorResult.Success;
        }
        
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The event is raised with the handler's own name as the property name.
            RaisePropertyChanged(nameof(Item_PropertyChanged));
        }
    }
}
