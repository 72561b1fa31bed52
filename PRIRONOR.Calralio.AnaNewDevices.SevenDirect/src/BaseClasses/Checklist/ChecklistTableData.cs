/*
 * Holds the rows of one checklist table. The rows stay unset until Reset copies the item source's
 * Checklist and raises a Checklist change, while ChecklistOptions always reads straight from the
 * source.
 */
using System.Collections.Generic;
using System.Linq;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist
{
    public class ChecklistTableData : ObservableObject
    {
        private readonly IChecklistItems _checklistItems;

        private IEnumerable<IChecklistItemWithCheckAllVisibility> _items;
        public IEnumerable<IChecklistItemWithCheckAllVisibility> Checklist
        {
            get { return _items; }
        }

        public IEnumerable<IChecklistItemOptionWithCheckAllVisibility> ChecklistOptions => _checklistItems.Options;

        /// <summary>
        /// Reads the rows stored by the last Reset and is true when any option in any row is
        /// ticked.
        /// </summary>
        public bool HasUnsavedData => Checklist.Any(item => item.Options.Any(option => option.IsChecked));

        public ChecklistTableData(IChecklistItems checklistItems)
        {
            _checklistItems = checklistItems;
        }

        public void Reset()
        {
            _items = _checklistItems.Checklist;
            RaisePropertyChanged("Checklist");
        }
    }
}
