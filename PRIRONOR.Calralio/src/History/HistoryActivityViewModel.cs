/*
 * Base view model for one history activity that shows its items as a sortable list, switches to
 * and from a detail view, and exports all or the selected items to an Excel sheet. Activity items
 * are wrapped in selectable item view models through ItemFactory and shown through a
 * ListCollectionView sorted by a shared Sorter. Changes on the activity re-query the export
 * commands, and selection changes on any item re-raise AllSelected. Subclasses provide the export
 * header, the rows for each item and the export conditions. Export collects the rows on the
 * calling thread, writes the workbook on a worker thread and then opens the file.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Data;
using PRIRONOR.Calralio.Logging;
using System.Collections.Generic;
using System.IO;
using OfficeOpenXml;
using System.Threading.Tasks;
using Prism.Commands;

namespace PRIRONOR.Calralio.History
{
	public abstract class HistoryActivityViewModel : ObservableObject, IViewModel, ISortableViewModel
	{
		public DelegateCommand<HistoryItemViewModel> DetailsCommand { get; }
		public DelegateCommand<string> SortCommand { get; }
		public DelegateCommand BackCommand { get; }
		public DelegateCommand CloseCommand { get; }
		public DelegateCommand ExportCommand { get; }
		public DelegateCommand ExportSelectedCommand { get; }
		public string Name => _activity.Name;
		public ICollectionView Items => _items;
		public bool HasSelectedItem => _detailedItem != null;
		public bool HasNoSelectedItem => _detailedItem == null;
		public string SortedProperty => _sorter.SortedProperty;
		public Sorter.Direction SortDirection => _sorter.SortDirection;
		public bool AllSelected
		{
			// False for an empty view, so a select-all box does not appear checked when there is
			// nothing to select.
			get { return !_items.IsEmpty && _items.Cast<object>().All(item => ((HistoryItemViewModel)item).IsSelected); }
			set
			{
				// Each item setter raises its own change, which re-raises AllSelected through
				// ItemViewModel_PropertyChanged; the final raise covers items whose value did not
				// change.
				foreach (HistoryItemViewModel item in _items)
					item.IsSelected = value;

				RaisePropertyChanged("AllSelected");
			}
		}

		public virtual bool CanSelectAll => !_items.IsEmpty;

		protected static readonly ILogger Logger = new Logger();
		private readonly HistoryActivity _activity;
		private readonly ListCollectionView _items;
		private IHistoryItem _detailedItem;
		private readonly Sorter _sorter = new Sorter();

		public HistoryActivityViewModel(HistoryActivity activity)
		{
			_activity = activity;
			_activity.PropertyChanged += _activity_PropertyChanged;
			DetailsCommand = new DelegateCommand<HistoryItemViewModel>(ShowDetails);
			SortCommand = new DelegateCommand<string>(Sort);
			BackCommand = new DelegateCommand(Back);
			CloseCommand = new DelegateCommand(Finish);
			ExportCommand = new DelegateCommand(Export, CanExport);
			ExportSelectedCommand = new DelegateCommand(ExportSelected, CanExportSelected);
			var viewModels = new ProjectedObservableCollection<HistoryItemViewModel, IHistoryItem>(_activity.HistoryItems, ItemFactory);

			// Default order is newest first by Timestamp.
			_sorter.SortedProperty = "Timestamp";
			_sorter.SortDirection = Sorter.Direction.Descending;
			_items = new ListCollectionView(viewModels) { CustomSort = _sorter };
		}

		/// <summary>
		/// Any activity property change may alter the export conditions, so both commands re-query
		/// CanExecute.
		/// </summary>
		private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ExportCommand.RaiseCanExecuteChanged();
			ExportSelectedCommand.RaiseCanExecuteChanged();
		}

		private HistoryItemViewModel ItemFactory(object arg)
		{
			var viewModel = new HistoryItemViewModel { Item = (IHistoryItem)arg };

			// This subscription is what keeps AllSelected current when a single item is ticked.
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
			// The direction flips on every call even when the column changes; for example,
			// Timestamp descending followed by a click on Name gives Name ascending.
			_sorter.SortDirection = _sorter.SortDirection == Sorter.Direction.Ascending ? Sorter.Direction.Descending : Sorter.Direction.Ascending;
			_items.Refresh();
			RaisePropertyChanged("SortedProperty");
			RaisePropertyChanged("SortDirection");
		}

		private void ShowDetails(HistoryItemViewModel viewModel)
		{
			DetailedItem = viewModel.Item;
		}

		private void Back()
		{
			DetailedItem = null;
		}

		/// <summary>
		/// The private setter raises both flag properties along with the item, so views bound to
		/// either stay consistent.
		/// </summary>
		public IHistoryItem DetailedItem
		{
			get { return _detailedItem; }
			private set
			{
				_detailedItem = value;
				RaisePropertyChanged("DetailedItem");
				RaisePropertyChanged("HasSelectedItem");
				RaisePropertyChanged("HasNoSelectedItem");
			}
		}

		private void Finish()
		{
			_activity.Finish();
		}

		private void ExportSelected()
		{
			Export(false);
		}

		private void Export()
		{
			Export(true);
		}

		/// <summary>
		/// Items are read from the sorted view, so the export follows the order shown. ExportItem
		/// must be overridden, because the null default would throw at ToArray and the error would
		/// only be logged.
		/// </summary>
		protected virtual async void Export(bool all)
		{
			try
			{
				List<HistoryItemViewModel> selectedItems = new List<HistoryItemViewModel>();
				foreach (HistoryItemViewModel item in Items)
				{
					if (all || item.IsSelected)
						selectedItems.Add(item);
				}

				List<string[]> rows = new List<string[]>();
				foreach (HistoryItemViewModel item in selectedItems)
				{
					var itemContent = ExportItem(item.Item).ToArray();
					rows.AddRange(itemContent);

					// A separator line and a blank row go only between items that span more than
					// one row, and never after the last item.
					if (itemContent.Length > 1 && item != selectedItems.Last())
					{
						rows.Add(new[] { "-------------------------" });
						rows.Add(new string[] { });
					}
				}

				// The workbook is written on a worker thread, and then the resulting .xlsx is
				// opened through the shell.
				FileInfo exportFile = await Task.Run(() => ExportWorker(rows));
				Process.Start(exportFile.ToString());
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
		}

		/// <summary>
		/// With a header, it fills row 1, row 2 stays blank and the data starts at row 3; without a
		/// header, the data starts at row 1. Each string array fills one worksheet row from column
		/// 1.
		/// </summary>
		protected FileInfo ExportWorker(IList<string[]> rows)
		{
			try
			{
				using (var excel = new ExcelPackage())
				{
					var worksheet = excel.Workbook.Worksheets.Add("Lars export");
					int row = 1, column = 1;

					if (ExportHeader != null)
					{
						foreach (string headerString in ExportHeader)
						{
							worksheet.Cells[row, column].Value = headerString;
							column++;
						}

						row += 2;
					}

					foreach (var csvRow in rows)
					{
						column = 1;
						foreach (var csvValue in csvRow)
						{
							worksheet.Cells[row, column].Value = csvValue;
							column++;
						}

						row++;
					}
					worksheet.Cells.AutoFitColumns();

					// Each export first clears earlier files from this temp folder. Files that
					// cannot be deleted, such as ones still open, are ignored.
					var outputDir = Path.Combine(Path.GetTempPath(), "Lars III" + @"\");
					if (Directory.Exists(outputDir))
					{
						try
						{
							foreach (string file in Directory.EnumerateFiles(outputDir))
								File.Delete(file);
						}
						catch { }
					}
					else
						Directory.CreateDirectory(outputDir);

					// A GUID name keeps the new file from colliding with any file left behind.
					FileInfo excelFile = new FileInfo(outputDir + Guid.NewGuid() + ".xlsx");
					excel.SaveAs(excelFile);

					return excelFile;
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				// The error is logged here and rethrown, so Export's handler logs it again.
				throw;
			}
		}

		/// <summary>
		/// Hooks for subclasses: a null header means no header rows are written, and both export
		/// commands are enabled by default.
		/// </summary>
		protected virtual string[] ExportHeader => null;
		protected virtual IEnumerable<string[]> ExportItem(IHistoryItem item) => null;
		protected virtual bool CanExport() => true;
		protected virtual bool CanExportSelected() => true;
	}
}
