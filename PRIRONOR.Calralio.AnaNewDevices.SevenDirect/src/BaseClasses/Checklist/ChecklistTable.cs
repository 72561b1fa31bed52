/*
 * Wraps a ChecklistTableData for binding, exposing its rows, its option columns, a translated
 * title and a command that ticks one option in every row. Checklist change notifications from the
 * data are forwarded, so bindings to this table refresh after a Reset replaces the rows.
 */
using System.Linq;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist
{
    public abstract class ChecklistTable : ValidatableObservableObject
    {
        private readonly ChecklistTableData _checklistTable;

        public System.Collections.Generic.IEnumerable<IChecklistItemWithCheckAllVisibility> Checklist => _checklistTable.Checklist;

        public System.Collections.Generic.IEnumerable<IChecklistItemOptionWithCheckAllVisibility> ChecklistOptions => _checklistTable.ChecklistOptions;
        
        public string TableTitleKey { get; }
        public string TableTitle => PRIRONOR.Calralio.Localization.LocalizationManager.Translate(TableTitleKey);
        /// <summary>
        /// The title is hidden when its translation is an empty string.
        /// </summary>
        public bool ShowTableTitle => TableTitle != string.Empty;

        public DelegateCommand<PRIRONOR.Calralio.Activity.Checklist.IChecklistItemOption> CheckAllCommand { get; }

        public ChecklistTable(ChecklistTableData checklistTable, string tableTitleKey = "")
        {
            _checklistTable = checklistTable;
            // The subscription lasts for the life of the table, and the data object holds a
            // reference back to it.
            _checklistTable.PropertyChanged += ChecklistTable_PropertyChanged;
            TableTitleKey = tableTitleKey;
            CheckAllCommand = new DelegateCommand<PRIRONOR.Calralio.Activity.Checklist.IChecklistItemOption>(CheckAll);
        }

        private void ChecklistTable_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // An empty property name means all properties changed, so it is also forwarded as a
            // Checklist change.
            if (e.PropertyName == "Checklist" || e.PropertyName == "")
            {
                RaisePropertyChanged("Checklist");
            }
        }

        /// <summary>
        /// The option is matched by Name, and Single throws if a row has no option or more than one
        /// option with that name. Setting IsChecked raises each option's PropertyChanged, which
        /// updates the activity's State while it is active.
        /// </summary>
        public void CheckAll(PRIRONOR.Calralio.Activity.Checklist.IChecklistItemOption option)
        {
            foreach (var checklistItem in Checklist)
            {
                var itemOption = checklistItem.Options.Single(o => o.Name == option.Name);
                itemOption.IsChecked = true;
            }
        }
        
        public void Reset()
        {
            _checklistTable.Reset();
        }
    }
}
