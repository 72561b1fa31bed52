/*
 * Groups workflow items under a named, collapsible heading and derives a combined result from
 * them. Items are added through AddItem, which subscribes to each one, so a change to an item's
 * Result is re-raised as the chapter's own Result change.
 */
using System.Collections.Generic;
using System.Linq;

namespace PRIRONOR.Calralio.Workflow
{
    public class Chapter : ObservableObject
    {
        public string Name { get; set; }

        private bool _isOpen = true;
        public bool IsOpen
        {
            get => _isOpen;
            set
            {
                _isOpen = value;
                RaisePropertyChanged(nameof(IsOpen));
            }
        }

        private bool _isFilteredList;
        public bool IsFilteredList
        {
            get => _isFilteredList;
            set
            {
                _isFilteredList = value;
                RaisePropertyChanged(nameof(IsFilteredList));
            }
        }

        public bool IsNotFilteredList => !IsFilteredList;

        public virtual ExecutorResult Result
        {
            get
            {
                // If no item is Passed or Failed yet, which includes an empty chapter, the result
                // is NotAvailable; otherwise any Failed item wins. Example: a mandatory item that
                // is NotAvailable plus an optional one that Passed gives NotAvailable, while the
                // mandatory one passing makes the chapter Passed.
                if (Items.All(item => item.Result != ExecutorResult.Passed && item.Result != ExecutorResult.Failed))
                {
                    return ExecutorResult.NotAvailable;
                }

                if (Items.Any(item => item.Result == ExecutorResult.Failed))
                {
                    return ExecutorResult.Failed;
                }

                return Items.All(item => !item.IsMandatory || item.Result == ExecutorResult.Passed)
                    ? ExecutorResult.Passed
                    : ExecutorResult.NotAvailable;
            }
        }

        readonly IList<IWorkflowItem> _items = new List<IWorkflowItem>();
        public IReadOnlyList<IWorkflowItem> Items => (IReadOnlyList<IWorkflowItem>)_items;
        /// <summary>
        /// Both filters build a new list on every read, so callers get a snapshot.
        /// </summary>
        public IReadOnlyList<IWorkflowItem> MandatoryItems => _items.Where(x => x.IsMandatory).ToList();
        public IReadOnlyList<IWorkflowItem> OptionalItems => _items.Where(x => !x.IsMandatory).ToList();
        public void AddItem(IWorkflowItem item)
        {
            _items.Add(item);
            item.PropertyChanged += Item_PropertyChanged;
        }

        /// <summary>
        /// Only a change named Result is forwarded; other item property changes stay local.
        /// </summary>
        void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Result))
            {
                RaisePropertyChanged(nameof(Result));
            }
        }
    }
}
