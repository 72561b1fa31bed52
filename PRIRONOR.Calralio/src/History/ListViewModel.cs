/*
 * Lazily built, sortable list of history items with select-all support, shown or hidden through
 * Show. The first time Show becomes true, it creates an empty view bound to the sorter and then
 * adds the wrapped items one at a time from a worker thread through the captured synchronization
 * context. Header view models for the name and timestamp columns link back to this instance, so
 * they can use its sort command.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using PRIRONOR.Calralio.Properties;
using Prism.Commands;

namespace PRIRONOR.Calralio.History
{
	public class ListViewModel : ObservableObject, ISortableViewModel
	{
		public HeaderItemViewModel NameHeaderItem { get; }
		public HeaderItemViewModel TimestampHeaderItem { get; }
		public DelegateCommand<string> SortCommand { get; }
		public ICollectionView Items => _items;
		public string SortedProperty => _sorter.SortedProperty;
		public Sorter.Direction SortDirection => _sorter.SortDirection;
		public bool AllSelected
		{
			// The view is null until Show first turns on, so the getter returns false in that case
			// instead of failing.
			get { return _items != null && !_items.IsEmpty && _items.Cast<object>().All(item => ((HistoryItemViewModel)item).IsSelected); }
			set
			{
				foreach (HistoryItemViewModel item in _items)
					item.IsSelected = value;

				RaisePropertyChanged("AllSelected");
			}
		}
		public bool CanSelectAll => _items != null && !_items.IsEmpty;

		public bool Show
		{
			get { return _show; }
			set
			{
				// Loading happens once, on the first true; hiding the list and showing it again
				// reuses the same view.
				if (value == true && _items == null)
					LoadItems();

				_show = value;
				RaisePropertyChanged("Show");
			}
		}

		/// <summary>
		/// Counts the source collection, so it is correct before any item has been loaded into the
		/// view.
		/// </summary>
		public int Count => _historyItems.Count;

		private readonly Sorter _sorter = new Sorter();
		private readonly ObservableCollection<IHistoryItem> _historyItems;
		private ListCollectionView _items;
		private bool _show;

		public ListViewModel(ObservableCollection<IHistoryItem> historyItems)
		{
			_historyItems = historyItems;
			NameHeaderItem = new HeaderItemViewModel(this, "Name", Text.Name);
			TimestampHeaderItem = new HeaderItemViewModel(this, "Timestamp", Text.CreationTime);
			SortCommand = new DelegateCommand<string>(Sort);
		}

		private void LoadItems()
		{
			ObservableCollection<HistoryItemViewModel> itemsList = new ObservableCollection<HistoryItemViewModel>();
			// The empty view is published right away so that bindings attach to it, and items then
			// appear as they are added.
			_items = new ListCollectionView(itemsList) { CustomSort = _sorter };
			RaisePropertyChanged("Items");

			var viewModels = new ProjectedObservableCollection<HistoryItemViewModel, IHistoryItem>(_historyItems, ItemFactory);

			_sorter.SortedProperty = "Timestamp";
			_sorter.SortDirection = Sorter.Direction.Descending;
			// Captured on the calling thread so that later additions reach the collection on that
			// thread. If the call is made with no context, the null checks skip every addition.
			var syncContext = SynchronizationContext.Current;
			Task.Run(() =>
			{
				foreach (var viewModel in viewModels)
				{
					// A 1 ms pause between items spreads the additions over many small posts
					// instead of one burst.
					Task.Delay(1).Wait();
					syncContext?.Post(o => { itemsList.Add(viewModel); }, null);
				}

				// Posted after every addition and queued behind them, so these properties refresh
				// once all items are present.
				syncContext?.Post(vm =>
				{
					RaisePropertyChanged("CanSelectAll");
					RaisePropertyChanged("SortedProperty");
					RaisePropertyChanged("SortDirection");
				}, null);
			});
		}

		protected HistoryItemViewModel ItemFactory(object arg)
		{
			var viewModel = new HistoryItemViewModel { Item = (IHistoryItem)arg };

			viewModel.PropertyChanged += ItemViewModel_PropertyChanged;

			return viewModel;
		}

		private void ItemViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RaisePropertyChanged("AllSelected");
		}

		private void Sort(string propertyName)
		{
			_sorter.SortedProperty = propertyName;
			// Like the activity view model, the direction flips on every call, whichever column is
			// chosen.
			_sorter.SortDirection = _sorter.SortDirection == Sorter.Direction.Ascending ? Sorter.Direction.Descending : Sorter.Direction.Ascending;
			_items.Refresh();
			RaisePropertyChanged("SortedProperty");
			RaisePropertyChanged("SortDirection");
		}
	}
}
